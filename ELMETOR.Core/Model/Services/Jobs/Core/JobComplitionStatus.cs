/*
 * Two-state outcome carried by a JobResult.
 */
namespace ELMETOR.Core.Model.Services.Jobs.Core
{
  public enum JobComplitionStatus
  {
    Success,
    Failure
  }
}
