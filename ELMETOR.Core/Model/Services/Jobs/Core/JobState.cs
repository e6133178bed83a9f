/*
 * Immutable snapshot of a job's state from a state provider: status, end result, abort reason and
 * optional completion date.
 */
using System;
using ELMETOR.Core.Model.Services.Jobs.Base;

namespace ELMETOR.Core.Model.Services.Jobs.Core
{
    public class JobState
    {
        public string Id { get; private set; }

        public JobStatus Status { get; private set; }

        public JobResult EndResult { get; private set; }

        public string AbortReason { get; private set; }

        public DateTime? CompletedDate { get; private set; }

        public bool DataAvailable
        {
            get
            {
                // Short-circuiting means EndResult is read only for Completed jobs; the result is
                // true only when the job is Completed and its result is Success.
                return Status == JobStatus.Completed 
                        && EndResult.ComplitionStatus == JobComplitionStatus.Success;
            }
        }

        public JobState(string id, JobStatus status, JobResult endResult, string abortReason, DateTime? completedDate)
        {
            Id = id;
            Status = status;
            EndResult = endResult;
            AbortReason = abortReason;
            CompletedDate = completedDate;
        }
    }
}
