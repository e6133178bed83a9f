/*
 * Final outcome of a finished job, read through JobState and JobResult.
 */
namespace ELMETOR.Core.Model.Services.Jobs.Base
{
    public enum JobComplitionStatus
    {
        Success,
        Failure
    }
}
