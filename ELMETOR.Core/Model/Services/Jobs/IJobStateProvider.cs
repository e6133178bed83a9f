/*
 * Looks up a job's current state by id; JobService queries it.
 */
using ELMETOR.Core.Model.Services.Jobs.Core;

namespace ELMETOR.Core.Model.Services.Jobs
{
    public interface IJobStateProvider
    {
        JobState QueryState(string jobId);
    }
}
