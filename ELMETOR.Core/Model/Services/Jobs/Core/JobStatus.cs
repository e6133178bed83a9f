/*
 * Job lifecycle states; JobService keeps polling while a job reports Pending.
 */
namespace ELMETOR.Core.Model.Services.Jobs.Core
{
    public enum JobStatus
    {
        Completed = 0,
        Pending = 1,
        Aborted = 2,
        Unknown = 3
    }
}
