/*
 * Uploads a data file as a scheduled job and waits for the job to finish. Execute loads the file,
 * rejects a format change for XML input, and schedules the upload. It then stamps the job with the
 * command line and saves it to the job repository before waiting on it through the job service. On
 * success it reads the data source's last update time. Description reports the start time, the
 * data source name and that publish date, so the date appears only after a successful Execute.
 * UploadCommandConfiguration carries the options given at construction.
 */
using System;
using System.Linq;
using System.Text;
using ELMETOR.Core.Model.Data;
using ELMETOR.Core.Model.Services;
using ELMETOR.Core.Model.Services.Uploading;
using ELMETOR.Core.Data.Local;
using ELMETOR.Core.Infrastructure.Logging;
using ELMETOR.Core.Model.Services.Jobs;
using ELMETOR.Core.Model.Services.Jobs.Core;

namespace ELMETOR.Commands.Commands.Implementation
{
    public class UploadCommand : CommandBase
    {
        private readonly UploadService uploadService;
        private readonly AccountService accountService;
        private readonly DataRepository dataRepository;
        private readonly Core.Model.Services.Jobs.JobRepository jobRepository;
        private readonly Core.Model.Services.Jobs.JobService jobService;
        private readonly Logger logger;

        private readonly UploadCommandConfiguration config;
        /// <summary>
        /// Captured in the constructor, so the reported upload time is when the command was built,
        /// not when Execute ran.
        /// </summary>
        private readonly DateTime startTime;

        /// <summary>
        /// Stays null until an upload succeeds; until then Description prints an empty date.
        /// </summary>
        private string publishDate;

        /// <summary>
        /// Rebuilt on every read, so it reflects publishDate as it is at that moment.
        /// </summary>
        public override string Description
        {
            get
            {
                return this.CreateDescription();
            }
        }

        public UploadCommand(
            UploadService uploadService,
            AccountService accountService,
            DataRepository dataRepository,
            Core.Model.Services.Jobs.JobRepository jobRepository,
            Core.Model.Services.Jobs.JobService jobService,
            Logger logger, UploadCommandConfiguration config)
        {
            this.uploadService = uploadService;
            this.accountService = accountService;
            this.dataRepository = dataRepository;
            this.jobRepository = jobRepository;
            this.jobService = jobService;
            this.logger = logger;

            this.config = config;
            this.startTime = DateTime.Now;
        }

        public override CommandResult Execute(ExecutionContext context)
        {
            var sourceData = this.dataRepository.LoadFromFile(config.InputFilename);

            // When ChangeFormat is set and the input is XML, this throws before any job is
            // scheduled.
            if (this.config.ChangeFormat 
                && sourceData.OriginalFormat == DataFormat.Xml)
            {
                throw new ArgumentException("/toPipe and /toTab are not allowed for XML files.");
            }

            var job = 
                this.uploadService.ScheduleUpload(sourceData, 
                this.config.DataSourceName, 
                this.config.OutputDataFormat, 
                this.config.EntityTypeName, 
                this.config.QueryKey);

            // Stores the command line in /name=value form on the job, so a saved job records how
            // it was started.
            job.Command = context.CommandInfo.ToString();

            // The job is saved before waiting, so it stays in the repository even if the wait
            // throws.
            this.jobRepository.Save(job);

            // Blocks until the job service reports that the upload job has ended, with the upload
            // service supplying the job's state.
            var jobState = this.jobService.WaitForEnd(job.Id, this.uploadService);
            this.logger.Log("Upload job finished " + jobState.EndResult.ComplitionStatus);

            // Any completion status other than Success becomes an error result whose detail is
            // that status name, and publishDate is left unset.
            if (jobState.EndResult.ComplitionStatus != JobComplitionStatus.Success)
            {
                return CommandResult.Error("Upload error", jobState.EndResult.ComplitionStatus.ToString());
            }

            // Reads LastUpdate for the data source name recorded on the job.
            this.publishDate = this.accountService.GetDataSourceInformation(job.DataSourceName).LastUpdate;

            return CommandResult.Success();
        }

        private string CreateDescription()
        {
            var builder = new StringBuilder();

            builder.Append("UPLOAD TIME: " + this.startTime.ToLongTimeString())
                .Append(Environment.NewLine)
                .Append("DATA SOURCE NAME: " + this.config.DataSourceName)
                .Append(Environment.NewLine)
                .Append("PUBLISH DATE:  " + this.publishDate);

            return builder.ToString();
        }
    }

    /// <summary>
    /// Upload options, set only in the constructor and read through properties with private
    /// setters.
    /// </summary>
    public class UploadCommandConfiguration
    {
        public string InputFilename
        {
            get;
            private set;
        }

        public string DataSourceName
        {
            get;
            private set;
        }

        public bool ChangeFormat
        {
            get;
            private set;
        }

        public DataFormat OutputDataFormat   
        {
            get;
            private set;
        }

        public string EntityTypeName
        {
            get;
            private set;
        }

        public string QueryKey
        {
            get;
            private set;
        }

        public UploadCommandConfiguration(
            string inputFilename,
            string dataSourceName,
            bool changeFormat, 
            DataFormat outputDataFormat,
            string entityTypeName,
            string queryKey)
        {
            this.InputFilename = inputFilename;
            this.DataSourceName = dataSourceName;
            this.ChangeFormat = changeFormat;
            this.OutputDataFormat = outputDataFormat;
            this.EntityTypeName = entityTypeName;
            this.QueryKey = queryKey;
        }
    }
}
