/*
 * Captures one snapshot of a job's progress. The constructor sets all four values once, and the
 * private setters keep them fixed afterwards, so each change in status needs a new instance.
 * DataAvailable is derived from Status and EndResult together, and it is true only when the job is
 * Completed and its result reports Success.
 */
namespace ELMETOR.Core.Model.Services.Geocoding.Jobs
{
    public class JobState
    {
        private string _id;
        private JobStatus _status;
        private JobResult _endResult;
        private string _abortReason;
        
        public string Id
        {
            get { return _id; }
            private set { _id = value; }
        }
        
        public JobStatus Status
        {
            get { return _status; }
            private set { _status = value; }
        }
        
        public JobResult EndResult
        {
            get { return _endResult; }
            private set { _endResult = value; }
        }

        public string AbortReason
        {
            get { return _abortReason; }
            private set { _abortReason = value; }
        }
        
        public bool DataAvailable
        {
            get
            {
                // The && leaves EndResult unread unless Status is Completed, so only a Completed
                // state must carry a result.
                return Status == JobStatus.Completed &&
                       EndResult.ComplitionStatus == JobComplitionStatus.Success;
            }
        }

        /// <summary>
        /// Stores the arguments exactly as given, with no check on how status, endResult and
        /// abortReason fit together.
        /// </summary>
        public JobState(
            string id, 
            JobStatus status, 
            JobResult endResult, 
            string abortReason)
        {
            this.Id = id;
            this.Status = status;
            this.EndResult = endResult;
            this.AbortReason = abortReason;
        }
    }
}
