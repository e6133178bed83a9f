/*
 * Enums for a job's final success or failure and for its lifecycle state.
 */
using System.Security.Permissions;

namespace ELMETOR.Core.Model.Services.Geocoding.Jobs
{
    public enum JobComplitionStatus
    {
        Success,
        Failure
    }

    public enum JobStatus
    {
        Completed,
        Pending,
        Aborted
    }
}
