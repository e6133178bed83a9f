/*
 * Immutable end result of a job: its completion status plus a success link and a failed link, set
 * once in the constructor.
 */
namespace ELMETOR.Core.Model.Services.Jobs.Base
{
    public class JobResult
    {
        public JobComplitionStatus ComplitionStatus { get; private set; }

        public string SuccessLink { get; private set; }

        public string FailedLink { get; private set; }

        public JobResult(JobComplitionStatus complitionStatus, string successLink, string failedLink)
        {
            ComplitionStatus = complitionStatus;
            SuccessLink = successLink;
            FailedLink = failedLink;
        }
    }
}
