/*
 * Holds a finished job's completion status and its SuccessLink and FailedLink strings, all set
 * only by the constructor.
 */
namespace ELMETOR.Core.Model.Services.Jobs.Core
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
