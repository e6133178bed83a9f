/*
 * Removes finished jobs from the job repository. Geocode jobs have their state queried through the
 * geocoding service and upload jobs through the upload service, both used as IJobStateProvider,
 * and each removal is reported on the console.
 */
using System;
using System.Collections.Generic;
using ELMETOR.Core.Model.Services.Jobs;
using ELMETOR.Core.Model.Services.Jobs.Core;
using ELMETOR.Core.Model.Services.Geocoding;
using ELMETOR.Core.Model.Services.Uploading;

namespace ELMETOR.Commands.Commands.Implementation.Jobs
{
    public class CleanJobsCommand : CommandBase
    {
        private readonly JobRepository repository;
        private readonly GeocodingService geocodingService;
        private readonly UploadService uploadService;

        public CleanJobsCommand(
            JobRepository repository,
            GeocodingService geocodingService,
            UploadService uploadService)
        {
            this.repository = repository;
            this.geocodingService = geocodingService;
            this.uploadService = uploadService;
        }

        public override CommandResult Execute(ExecutionContext context)
        {
            // Geocode jobs are handled before upload jobs. An exception from a state query or a
            // removal ends the run, so later jobs are skipped and no success is returned.
            this.CleanUp(repository.GetAllGeocodeJobs(), this.geocodingService);
            this.CleanUp(repository.GetAllUploadJobs(), this.uploadService);

            return CommandResult.Success();
        }

        /// <summary>
        /// Makes one state query per job, in the order the repository returns the jobs.
        /// </summary>
        private void CleanUp(IEnumerable<Job> jobs, IJobStateProvider stateProvider)
        {
            foreach(var job in jobs)
            {
                var jobStatus = stateProvider.QueryState(job.Id).Status;
                // Only aborted or completed jobs are removed; jobs in any other state stay in
                // the repository.
                if(jobStatus == JobStatus.Aborted || jobStatus == JobStatus.Completed)
                {
                    this.repository.CleanUp(job.Id);
                    Console.WriteLine(string.Format("Job {0} cleaned.", job.Id));
                }
            }
        }
    }
}
