/*
 * Holds a job's outcome: a completion status and two links, one for success and one for failure.
 * All three are set once by the constructor, and the private setters stop later changes from
 * outside.
 */
using System;
using System.Security.Permissions;

namespace ELMETOR.Core.Model.Services.Geocoding.Jobs
{
    public class JobResult
    {
        #region Properties
        public JobComplitionStatus ComplitionStatus { get; private set; }
        public String SuccessLink { get; private set; }
        public String FailedLink { get; private set; }
        #endregion

        #region Constructors
        public JobResult(JobComplitionStatus complitionStatus, String successLink, String failedLink)
        {
            ComplitionStatus = complitionStatus;
            SuccessLink = successLink;
            FailedLink = failedLink;
        }
        #endregion
    }
}
