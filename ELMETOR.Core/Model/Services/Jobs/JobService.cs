/*
 * Builds readable status reports for stored jobs and waits for a job to leave Pending. The details
 * methods resolve the id through JobRepository and pass the job, with its matching service as
 * state provider, to a message builder. Each builder queries the live state once, then formats job
 * fields and timing. WaitForEnd takes its state provider from the caller and polls it every 20
 * seconds.
 */
using System;
using System.Net;
using System.Text;
using System.Threading;
using ELMETOR.Core.Infrastructure.Logging;
using ELMETOR.Core.Model.Services.Geocoding;
using ELMETOR.Core.Model.Services.Jobs.Core;
using ELMETOR.Core.Model.Services.Uploading;

namespace ELMETOR.Core.Model.Services.Jobs
{
    public class JobService
    {
        /// <summary>
        /// Filled with the exception message and stack trace when a state query fails.
        /// </summary>
        private const string LogTemplate = "Error querying job status. \n {0} \n {1}";

        private readonly JobRepository repository;
        private readonly GeocodingService geocodingService;
        private readonly UploadService uploadService;
        private readonly Logger logger;

        public JobService(JobRepository repository, GeocodingService geocodingService, UploadService uploadService, Logger logger)
        {
            this.repository = repository;
            this.geocodingService = geocodingService;
            this.uploadService = uploadService;
            this.logger = logger;
        }

        public string GetShortDetailsMessage(string jobId)
        {
            return ExecuteForJob(jobId, CreateShortDetailsMessage);
        }

        public string GetLongDetailsMessage(string jobId)
        {
            return ExecuteForJob(jobId, CreateLongDetailsMessage);
        }

        private string ExecuteForJob(string jobId, Func<Job, IJobStateProvider, string> function)
        {
            // Geocode jobs are checked first, so an id stored under both type names is reported as
            // a geocode job; an id under neither throws ArgumentException.
            if (repository.Exists(jobId, GeocodeJob.TypeName))
            {
                return function(repository.Get<GeocodeJob>(jobId), geocodingService);
            }
            if (repository.Exists(jobId, UploadJob.TypeName))
            {

                return function(repository.Get<UploadJob>(jobId), uploadService);

            }
            throw new ArgumentException("No such job " + jobId);
        }


        private string CreateLongDetailsMessage(Job job, IJobStateProvider stateProvider)
        {
            JobState state = stateProvider.QueryState(job.Id);

            var message = new StringBuilder();
            message.Append(job.ToString()).Append(Environment.NewLine)
                .Append("Job Status: ").Append(state.Status);

            // Any status other than Pending also shows the completion status from EndResult, for
            // example Completed followed by Success or Failure.
            if (state.Status != JobStatus.Pending)
            {
                message.Append(Environment.NewLine)
                    .Append("Job Completion Status: ").Append(state.EndResult.ComplitionStatus);
            }

            return message.ToString();
        }

        private string CreateShortDetailsMessage(Job job, IJobStateProvider stateProvider)
        {
            JobState state = stateProvider.QueryState(job.Id);
            // Pending jobs report the time elapsed from submission to the local current time, for
            // example "Geocode Job 7: Pending since <date> (0hrs 5min 3sec)".
            if (state.Status == JobStatus.Pending)
            {
                return string.Format("{0} Job {1}: {2} since {3} ({4})",
                                  job.JobTypeName, job.Id, JobStatus.Pending, job.SubmissionDate,
                                  GetTimeBetween(job.SubmissionDate, DateTime.Now));
            }

            var finishedJobDetailsMessage = string.Format("{0} Job {1}: {2}", job.JobTypeName, job.Id, state.EndResult.ComplitionStatus);

            // Total time is appended only when the provider reported a completion date.
            if (state.CompletedDate.HasValue)
            {
                string timeBetween = GetTimeBetween(job.SubmissionDate, state.CompletedDate.Value);
                finishedJobDetailsMessage += " (total time: " + timeBetween + " )";
            }

            return finishedJobDetailsMessage;
        }

        private string GetTimeBetween(DateTime startTime, DateTime endTime)
        {
            TimeSpan timeBetween = endTime.Subtract(startTime);
            // Days appear only for spans of a day or more: 26 hours 3 minutes gives "1days 2hrs
            // 3min 0sec", while 90 minutes gives "1hrs 30min 0sec".
            if (timeBetween.Days > 0)
            {
                return string.Format("{0}days {1}hrs {2}min {3}sec", timeBetween.Days, timeBetween.Hours, timeBetween.Minutes, timeBetween.Seconds);
            }
            return string.Format("{0}hrs {1}min {2}sec", timeBetween.Hours, timeBetween.Minutes, timeBetween.Seconds);
        }

        public JobState WaitForEnd(string jobId, IJobStateProvider stateProvider)
        {
            logger.Log("Waiting for status ...");
            bool firstTime = true;
            JobState state = null;
            // Loops until a query succeeds with a status other than Pending; Completed, Aborted
            // and Unknown all end the wait.
            do
            {
                // The first query runs at once; each later one first waits 20 seconds, blocking
                // the calling thread.
                if (!firstTime)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(20));
                }
                else
                {
                    firstTime = false;
                }
                try
                {
                    state = stateProvider.QueryState(jobId);
                    logger.Log(state.Status.ToString());
                }
                catch (WebException ex)
                {
                    // Network failures are logged and retried; state keeps its last value, which
                    // is null or Pending, so polling goes on.
                    logger.Log(string.Format(LogTemplate, ex.Message, ex.StackTrace));
                }
                catch (Exception ex)
                {
                    // Any other failure is logged and rethrown, ending the wait.
                    logger.Log(string.Format(LogTemplate, ex.Message, ex.StackTrace));
                    throw;
                }
            } while (state == null || state.Status == JobStatus.Pending);

            return state;
        }
    }
}
