namespace ELMETOR.Commands.Commands.Implementation.Jobs
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Core.Model.Services.Jobs;
    using Core.Model.Services.Jobs.Core;

    #endregion

    /// <summary>
    /// Command that checks if all jobs, which are saved to the repository, are complete.
    /// </summary>
    public class CheckJobsCommand : CommandBase
    {
        #region Fields

        /// <summary>
        /// The job repository.
        /// </summary>
        private readonly JobRepository jobRepository;

        /// <summary>
        /// The job service.
        /// </summary>
        private readonly JobService jobService;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckJobsCommand"/> class.
        /// </summary>
        /// <param name="jobRepository">
        /// The job repository.
        /// </param>
        /// <param name="jobService">
        /// The job service.
        /// </param>
        public CheckJobsCommand(JobRepository jobRepository, JobService jobService)
        {
            this.jobRepository = jobRepository;
            this.jobService = jobService;
        }

        #endregion

        /// <summary>
        /// Invokes job provider for each job with provided job type
        /// and returns a dictionary with jobs and status details.
        /// </summary>
        /// <param name="jobs">
        /// The jobs.
        /// </param>
        /// <returns>
        /// The dictionary with jobs and details.
        /// </returns>
        private Dictionary<Job, string> CheckJobs(IEnumerable<Job> jobs)
        {
            // A job whose state query throws is printed at once and left out of the results, so it
            // is not part of the date-sorted output.
            var results = new Dictionary<Job, string>();
            string resultMessage;
            foreach (Job job in jobs)
            {
                try
                {
                    // A failure for one job doesn't stop the others from being checked.
                    resultMessage = this.jobService.GetShortDetailsMessage(job.Id);
                    results.Add(job, resultMessage);
                }
                catch (Exception ex)
                {
                    resultMessage = string.Format(
                        "{0} Job {1}: error querying state: {2}", 
                        job.JobTypeName, 
                        job.Id, 
                        ex.Message);
                    Console.WriteLine(resultMessage);
                }
            }

            return results;
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        /// <returns>
        /// Result of the job.
        /// </returns>
        public override CommandResult Execute(ExecutionContext context)
        {
            // Geocode and upload results are merged so they can be sorted together; a Job present
            // in both would make Add throw.
            Dictionary<Job, string> results = new Dictionary<Job, string>();
            Dictionary<Job, string> geocodeResults =
                this.CheckJobs(this.jobRepository.GetAllGeocodeJobs());
            Dictionary<Job, string> uploadResults =
                this.CheckJobs(this.jobRepository.GetAllUploadJobs());

            geocodeResults.Keys.ToList().ForEach(j => results.Add(j, geocodeResults[j]));
            uploadResults.Keys.ToList().ForEach(j => results.Add(j, uploadResults[j]));

            IOrderedEnumerable<KeyValuePair<Job, string>> resultsCollection =
                results.OrderBy(vp => vp.Key.SubmissionDate);
            foreach (KeyValuePair<Job, string> item in resultsCollection)
            {
                Console.WriteLine(item.Value);
            }

            // Always Success, even if every query failed.
            return CommandResult.Success();
        }
    }
}
