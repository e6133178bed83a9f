namespace ELMETOR.Commands.Commands.Implementation
{
    #region

    using System;
    using System.Linq;
    using System.Text;

    using Core.Data.Local;
    using Core.Infrastructure.Logging;
    using Core.Model.Data;
    using Core.Model.Services;
    using Core.Model.Services.Geocoding;
    using Core.Model.Services.Jobs;
    using Core.Model.Services.Jobs.Core;
    using Core.Model.Services.Uploading;

    #endregion

    /// <summary>
    /// Geocodes entities from provided data source. It uses synchronous jobs.
    /// </summary>
    public class GeocodeCommand : CommandBase
    {
        /// <summary>
        /// Holds the input and output files, the mode, and the upload and resume options.
        /// </summary>
        private readonly GeocodeCommandConfiguration config;

        private readonly DataRepository dataRepository;

        private readonly GeocodingService geoService;

        private readonly JobRepository jobRepository;

        private readonly JobService jobService;

        private readonly Logger logger;

        /// <summary>
        /// Captured when the command is built, not when it runs; used only in Description.
        /// </summary>
        private readonly DateTime startTime;

        private readonly UploadService uploadService;

        /// <summary>
        /// Initializes a new instance of the <see cref="GeocodeCommand"/> class.
        /// </summary>
        /// <param name="geoService">
        /// The GEO service.
        /// </param>
        /// <param name="dataRepository">
        /// The data repository.
        /// </param>
        /// <param name="uploadService">
        /// The upload service.
        /// </param>
        /// <param name="jobRepository">
        /// The job repository.
        /// </param>
        /// <param name="jobService">
        /// The job service.
        /// </param>
        /// <param name="logger">
        /// The logger.
        /// </param>
        /// <param name="config">
        /// The command configuration.
        /// </param>
        public GeocodeCommand(
            GeocodingService geoService, 
            DataRepository dataRepository, 
            UploadService uploadService, 
            JobRepository jobRepository, 
            JobService jobService, 
            Logger logger, 
            GeocodeCommandConfiguration config)
        {
            this.geoService = geoService;
            this.dataRepository = dataRepository;
            this.uploadService = uploadService;
            this.jobRepository = jobRepository;
            this.jobService = jobService;
            this.logger = logger;
            this.config = config;
            this.startTime = DateTime.Now;
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        public override string Description
        {
            get
            {
                return this.CreateDescription();
            }
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        /// <returns>
        /// The <see cref="CommandResult"/>.
        /// </returns>
        public override CommandResult Execute(ExecutionContext context)
        {
            // Checked before any file is read, so a missing output filename fails fast.
            this.config.Validate();

            ElmetorData data = this.dataRepository.LoadFromFile(this.config.InputFilename);
            JobState jobState;
            // Resume path: no new job is scheduled and CompletedJobId is queried directly, but the
            // input file is still loaded so results can be merged into it.
            if (this.config.ResumeCompletedJob)
            {
                // skip scheduling job and resume previously scheduled, completed one
                jobState = this.geoService.QueryState(this.config.CompletedJobId);
                return this.ProcessGeocodingResults(data, jobState);
            }

            // With nothing to geocode, the input file, not the output file, is uploaded, and no
            // output file is written.
            if (!data.GeocodingNeeded(this.config.GeocodingMode))
            {
                this.logger.Log(
                    "No entities for geocoding. All geoinformation already available.");
                this.UploadIfRequested(this.config.InputFilename);
                return CommandResult.Success();
            }

            GeocodeJob job = this.geoService.ScheduleGeocoding(
                data, this.config.GeocodingMode);
            // The command line is stored with the job so the saved job records what started it.
            job.Command = context.CommandInfo.ToString();
            // Saved before waiting so the job can be found again if the wait is interrupted, and
            // because ProcessGeocodingResults reads it back from the repository.
            this.jobRepository.Save(job);
            // Blocks until the job ends; WaitForEnd decides what counts as the end.
            jobState = this.jobService.WaitForEnd(job.Id, this.geoService);
            return this.ProcessGeocodingResults(data, jobState);
        }

        /// <summary>
        /// Processes the geocoding results.
        /// </summary>
        /// <param name="data">
        /// The data.
        /// </param>
        /// <param name="jobState">
        /// The job state.
        /// </param>
        /// <returns>
        /// The command result.
        /// </returns>
        private CommandResult ProcessGeocodingResults(
            ElmetorData data, JobState jobState)
        {
            // Starts as Success and is lowered to Warning only if some entities failed.
            CommandResult executionResult = CommandResult.Success();
            if (!jobState.DataAvailable)
            {
                // Without data there is nothing to merge; returns an Error and writes no output
                // file.
                string failureMessage = this.geoService.GetJobProblemDescription(jobState);
                this.logger.Log(string.Format("Failure: {0}.", failureMessage));
                return CommandResult.Error("Geocoding error.", failureMessage);
            }

            // data generated in the job is not stored in job state because it is in most
            // of cases quite large. We need to get original job to get job id and then
            // download results based on job id.
            GeocodeJob requestJob = this.jobRepository.Get<GeocodeJob>(jobState.Id);
            GeocodingResult result =
                new GeocodingResult(this.geoService.DownloadSuccessfulGecodingResult(requestJob.Id));
            // Only successfully geocoded entities are merged; failed ones are reported, not saved.
            EntityValue[] entitiesForSave = result.GetSuccessfullyGeocodedEntities();

            if (!result.AllEntitiesValid())
            {
                // Failed entities are listed by primary key, comma separated, e.g. "12,40,77".
                string[] failedKeys =
                    result.GetFailedEntities().Select(e => e.PrimaryKeyValue).ToArray();
                string failedKeysSeparated = string.Join(",", failedKeys);
                this.logger.Log(
                    string.Format(
                        "{0}\n{1}", 
                        "Geocoding has not been successful for all entities.", 
                        failedKeysSeparated));
                executionResult =
                    CommandResult.Warning(
                        "Geocoding has not been successful for all entities.", 
                        failedKeysSeparated);
            }

            // The saved job's mode, not the current config's, decides how results are merged,
            // which matters when resuming.
            if (requestJob.Mode == GeocodingMode.Reverse)
            {
                data.UpdateReverseGeocoding(entitiesForSave);
            }
            else
            {
                data.UpdateGeocoding(entitiesForSave);
            }

            this.logger.Log(
                string.Format(
                    "Saving geocoding results to {0}.", this.config.OutputFilename));
            // Written even when some entities failed, so partial results are kept.
            this.dataRepository.SaveToFile(data, this.config.OutputFilename);

            // Uploads the merged output file, so the upload includes the new geodata.
            this.UploadIfRequested(this.config.OutputFilename);
            return executionResult;
        }

        /// <summary>
        /// Uploads the output file if requested in the config.
        /// </summary>
        /// <param name="filename">
        /// The filename.
        /// </param>
        private void UploadIfRequested(string filename)
        {
            // Reloads the file so the upload sees exactly what was saved on disk.
            if (this.config.UploadAfterMerging)
            {
                // loading data again is not efficient, but it's more clear this way.
                ElmetorData data = this.dataRepository.LoadFromFile(filename);
                // The format from the config overrides the file's original format only when
                // ChangeFormat is set.
                DataFormat originalFormat = this.config.ChangeFormat
                                                ? this.config.OutputFormat
                                                : data.OriginalFormat;
                UploadJob uploadJob = this.uploadService.ScheduleUpload(
                    data, 
                    this.config.DataSourceName, 
                    originalFormat, 
                    this.config.EntityTypeName, 
                    this.config.QueryKey);
                // The upload job's end state is ignored here, so upload failures don't change the
                // command's result.
                this.jobService.WaitForEnd(uploadJob.Id, this.uploadService);
            }
        }

        /// <summary>
        /// Creates the description.
        /// </summary>
        /// <returns>
        /// The description.
        /// </returns>
        private string CreateDescription()
        {
            // Two lines: the command's start time, then the target data source name.
            var builder = new StringBuilder();
            builder.Append("GEOCODE TIME: " + this.startTime.ToLongTimeString()).Append(
                Environment.NewLine).Append("DATA SOURCE NAME: "
                                            + this.config.DataSourceName);
            return builder.ToString();
        }
    }

    #region GeocodeCommandConfiguration

    /// <summary>
    /// Configuration settings for geocode command.
    /// </summary>
    public class GeocodeCommandConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GeocodeCommandConfiguration"/> class.
        /// </summary>
        /// <param name="inputFilename">
        /// The input filename.
        /// </param>
        /// <param name="geocodingMode">
        /// The geocoding mode.
        /// </param>
        /// <param name="storeInOutputFile">
        /// if set to <c>true</c> [store in output file].
        /// </param>
        /// <param name="outputFilename">
        /// The output filename.
        /// </param>
        /// <param name="changeFormat">
        /// if set to <c>true</c> [change format].
        /// </param>
        /// <param name="outputFormat">
        /// The output format.
        /// </param>
        /// <param name="uploadAfterMerging">
        /// if set to <c>true</c> [upload after merging].
        /// </param>
        /// <param name="dataSourceName">
        /// Name of the data source.
        /// </param>
        /// <param name="entityTypeName">
        /// Name of the entity type.
        /// </param>
        /// <param name="queryKey">
        /// The query key.
        /// </param>
        /// <param name="resumeCompletedJob">
        /// if set to <c>true</c> resume already completed job.
        /// </param>
        /// <param name="jobId">
        /// The job id for already completed job.
        /// </param>
        public GeocodeCommandConfiguration(
            string inputFilename, 
            GeocodingMode geocodingMode, 
            bool storeInOutputFile, 
            string outputFilename, 
            bool changeFormat, 
            DataFormat outputFormat, 
            bool uploadAfterMerging, 
            string dataSourceName, 
            string entityTypeName, 
            string queryKey, 
            bool resumeCompletedJob, 
            string jobId)
        {
            this.InputFilename = inputFilename;
            this.GeocodingMode = geocodingMode;
            this.StoreInOutputFile = storeInOutputFile;
            this.OutputFilename = outputFilename;
            this.ChangeFormat = changeFormat;
            this.OutputFormat = outputFormat;
            this.UploadAfterMerging = uploadAfterMerging;
            this.DataSourceName = dataSourceName;
            this.EntityTypeName = entityTypeName;
            this.QueryKey = queryKey;
            this.ResumeCompletedJob = resumeCompletedJob;
            this.CompletedJobId = jobId;
        }

        /// <summary>
        /// Gets the filename for input data.
        /// </summary>
        public string InputFilename { get; private set; }

        /// <summary>
        /// Gets the geocoding mode.
        /// </summary>
        public GeocodingMode GeocodingMode { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether geocoding results should be stored
        ///     in output file.
        /// </summary>
        public bool StoreInOutputFile { get; set; }

        /// <summary>
        /// Gets or sets the output filename.
        /// </summary>
        public string OutputFilename { get; set; }

        /// <summary>
        /// Gets a value indicating whether format of the input data will be changed to 
        ///     OutputFormat stored in config.
        /// </summary>
        public bool ChangeFormat { get; private set; }

        /// <summary>
        /// Gets the output format.
        /// </summary>
        public DataFormat OutputFormat { get; private set; }

        /// <summary>
        /// Gets a value indicating whether upload to specific url should be performed
        ///     after merging the results.
        /// </summary>
        public bool UploadAfterMerging { get; private set; }

        /// <summary>
        /// Gets a name of the data source to which the data should be uploaded.
        /// </summary>
        public string DataSourceName { get; private set; }

        /// <summary>
        /// Gets a name of the entity type to which the data should be uploaded.
        /// </summary>
        public string EntityTypeName { get; private set; }

        /// <summary>
        /// Gets the query key to which the data should be uploaded.
        /// </summary>
        public string QueryKey { get; private set; }

        /// <summary>
        /// Gets a value indicating whether already completed job should be resumed.
        /// </summary>
        public bool ResumeCompletedJob { get; private set; }

        /// <summary>
        /// Gets the id of already completed job that should be resumed.
        /// </summary>
        public string CompletedJobId { get; private set; }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        /// <exception cref="System.Configuration.ConfigurationErrorsException">
        /// Validation error.
        /// </exception>
        public void Validate()
        {
            // Only the output filename is checked; upload settings are not validated, even when
            // UploadAfterMerging is set.
            if (string.IsNullOrEmpty(this.OutputFilename))
            {
                throw new System.Configuration.ConfigurationErrorsException(
                    "/outfile parameter is obligatory for /geocode command");
            }
        }
    }

    #endregion
}
