/*
 * Blocks until a stored job finishes, then acts on how it ended. Execute looks the id up first as
 * a geocode job and then as an upload job. A geocode job that completes is resumed by dispatching
 * its stored command again with a resume switch, while an upload job's details are printed.
 * Execute returns success in every case, including an unknown id.
 */
namespace ELMETOR.Commands.Commands.Implementation.Jobs
{
    using System;

    using ELMETOR.Core.Model.Services.Geocoding;
    using ELMETOR.Core.Model.Services.Jobs;
    using ELMETOR.Core.Model.Services.Jobs.Core;
    using ELMETOR.Core.Model.Services.Uploading;

    public class WaitJobCommand : CommandBase
    {
        private readonly string jobId;
        private readonly JobRepository repository;
        private readonly GeocodingService geocodingService;
        private readonly UploadService uploadService;
        private readonly JobService jobService;

        public WaitJobCommand(string jobId, JobRepository repository, GeocodingService geocodingService, UploadService uploadService, JobService jobService)
        {
            this.jobId = jobId;
            this.repository = repository;
            this.geocodingService = geocodingService;
            this.uploadService = uploadService;
            this.jobService = jobService;
        }

        public override CommandResult Execute(ExecutionContext context)
        {
            // Geocode is checked first, so an id stored under both type names is treated as a
            // geocode job.
            if (this.repository.Exists(this.jobId, GeocodeJob.TypeName))
            {
                GeocodeJob job = this.repository.Get<GeocodeJob>(this.jobId);
                this.ReturnToGeocoding(job, context);
            }
            else if (this.repository.Exists(this.jobId, UploadJob.TypeName))
            {
                UploadJob job = this.repository.Get<UploadJob>(jobId);
                this.ReturnToUploading(job);
            }
            else
            {
                Console.WriteLine(string.Format("No job with such id exists {0}.", this.jobId));
            }

            return CommandResult.Success();
        }

        private void ReturnToUploading(UploadJob job)
        {
            // The state returned by WaitForEnd is not checked here; the details are printed
            // whatever the final state.
            this.jobService.WaitForEnd(job.Id, this.uploadService);

            string message = this.jobService.GetLongDetailsMessage(job.Id);
            Console.WriteLine(message);
        }

        private void ReturnToGeocoding(GeocodeJob job, ExecutionContext context)
        {
            JobState status = this.jobService.WaitForEnd(job.Id, this.geocodingService);

            // Only a job that reached Completed is resumed; any other final state stops here silently.
            if (status.Status == JobStatus.Completed)
            {
                // For job id 42, " /resumeCompletedJob=42" is appended to the stored command text,
                // which GeocodeCommandCreator reads as resumeCompletedJob with previousJobId 42.
                string newCommand = job.Command + " /resumeCompletedJob=" + job.Id;
                // The new command runs inside this Execute call, and its result is discarded.
                context.Dispatcher.Dispatch(CommandInfo.Parse(newCommand));
            }
        }
    }
}
