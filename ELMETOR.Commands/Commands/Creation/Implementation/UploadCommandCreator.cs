namespace ELMETOR.Commands.Commands.Creation.Implementation
{
    #region

    using System.Collections.Generic;

    using ELMETOR.Commands.Commands.Implementation;

    using Core.Data.Local;
    using Core.Infrastructure.Logging;
    using Core.Model.Services;
    using Core.Model.Services.Jobs;
    using Core.Model.Services.Uploading;

    #endregion

    /// <summary>
    /// The command creator for upload command
    /// </summary>
    public class UploadCommandCreator : CommandCreatorBase
    {
        private readonly UploadService uploadService;

        private readonly AccountService accountService;

        private readonly JobRepository jobRepository;

        private readonly JobService jobService;

        private readonly Logger logger;

        private readonly DataRepository dataRepository;

        /// <summary>
        /// Initializes a new instance of the <see cref="UploadCommandCreator"/> class.
        /// </summary>
        /// <param name="uploadService">
        /// The upload service.
        /// </param>
        /// <param name="accountService">
        /// The account service.
        /// </param>
        /// <param name="jobRepository">
        /// The job repository.
        /// </param>
        /// <param name="jobService">
        /// The job service.
        /// </param>
        /// <param name="logger">
        /// Logger used by the command.
        /// </param>
        /// <param name="dataRepository">
        /// Data repository.
        /// </param>
        public UploadCommandCreator(
            UploadService uploadService, 
            AccountService accountService, 
            JobRepository jobRepository, 
            JobService jobService, 
            Logger logger, 
            DataRepository dataRepository)
        {
            this.uploadService = uploadService;
            this.accountService = accountService;
            this.jobRepository = jobRepository;
            this.jobService = jobService;
            this.logger = logger;
            this.dataRepository = dataRepository;
        }

        /// <summary>
        /// Supportses the specified parameters.
        /// </summary>
        /// <param name="parameters">
        /// The parameters.
        /// </param>
        /// <returns>
        /// <c>true</c> if command supports provided parameters; otherwise, <c>false</c>.
        /// </returns>
        protected override bool Supports(Dictionary<string, string> parameters)
        {
            // Count >= 3 adds nothing beyond the three key checks; extra optional keys like toPipe
            // or queryKey are allowed.
            return parameters.Count >= 3 && parameters.ContainsKey("upload") && parameters.ContainsKey("name") &&
                   parameters.ContainsKey("entity");
        }

        /// <summary>
        /// Creates a command using provided parameters.
        /// </summary>
        /// <param name="parameters">
        /// The parameters.
        /// </param>
        /// <returns>
        /// Instance of created command.
        /// </returns>
        protected override ICommand Create(Dictionary<string, string> parameters)
        {
            string inputFilename = parameters["upload"];
            string dataSourceName = parameters["name"];
            string entityType = parameters["entity"];
            // With neither toPipe nor toTab, changeFormat stays false and the Xml format is not
            // applied.
            bool changeFormat = false;
            DataFormat dataFormat = DataFormat.Xml;
            if (parameters.ContainsKey("toPipe"))
            {
                changeFormat = true;
                dataFormat = DataFormat.Pipe;
            }

            // Checked after toPipe, so if both are given, Tab wins.
            if (parameters.ContainsKey("toTab"))
            {
                changeFormat = true;
                dataFormat = DataFormat.Tab;
            }

            // Defaults to an empty string, not null, when queryKey is absent.
            string queryKey = string.Empty;
            if (parameters.ContainsKey("queryKey"))
            {
                queryKey = parameters["queryKey"];
            }

            var config = new UploadCommandConfiguration(
                inputFilename, dataSourceName, changeFormat, dataFormat, entityType, queryKey);
            return new UploadCommand(
                this.uploadService, 
                this.accountService, 
                this.dataRepository, 
                this.jobRepository, 
                this.jobService, 
                this.logger, 
                config);
        }
    }
}
