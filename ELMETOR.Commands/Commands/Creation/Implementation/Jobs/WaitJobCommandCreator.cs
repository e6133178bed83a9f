namespace ELMETOR.Commands.Commands.Creation.Implementation.Jobs
{
    #region

    using System.Collections.Generic;

    using ELMETOR.Commands.Commands.Implementation.Jobs;

    using Core.Model.Services.Geocoding;
    using Core.Model.Services.Jobs;
    using Core.Model.Services.Uploading;

    #endregion

    /// <summary>
    /// Command creator for wait job command category.
    /// </summary>
    public class WaitJobCommandCreator : CommandCreatorBase
    {
        #region Fields

        /// <summary>
        /// The geocoding service
        /// </summary>
        private readonly GeocodingService geocodingService;

        /// <summary>
        /// The job repository
        /// </summary>
        private readonly JobRepository repository;

        /// <summary>
        /// The upload service
        /// </summary>
        private readonly UploadService uploadService;

        /// <summary>
        /// The job service
        /// </summary>
        private readonly JobService jobService;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WaitJobCommandCreator"/> class.
        /// </summary>
        /// <param name="repository">
        /// The job repository.
        /// </param>
        /// <param name="geocodingService">
        /// The geocoding service.
        /// </param>
        /// <param name="uploadService">
        /// The upload service.
        /// </param>
        /// <param name="jobService">
        /// The job service.
        /// </param>
        public WaitJobCommandCreator(
            JobRepository repository, 
            GeocodingService geocodingService, 
            UploadService uploadService,
            JobService jobService)
        {
            this.repository = repository;
            this.geocodingService = geocodingService;
            this.uploadService = uploadService;
            this.jobService = jobService;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates the provided command.
        /// </summary>
        /// <param name="parameters">
        /// The parameters.
        /// </param>
        /// <returns>
        /// Created command.
        /// </returns>
        protected override ICommand Create(Dictionary<string, string> parameters)
        {
            // The value is passed through as the job id with no format check; a bad id fails only
            // when the command runs.
            string jobId = parameters["waitjob"];
            // Both services are passed because the job type is known only once the id is looked up
            // in the repository.
            return new WaitJobCommand(jobId, this.repository, this.geocodingService, this.uploadService, jobService);
        }

        /// <summary>
        /// Determines whether command can be created for the specified parameters.
        /// </summary>
        /// <param name="parameters">
        /// The parameters.
        /// </param>
        /// <returns>
        /// <c>true</c> if command supports provided parameters; otherwise, <c>false</c>.
        /// </returns>
        protected override bool Supports(Dictionary<string, string> parameters)
        {
            // Matches only when "waitjob" is the only key; any extra argument makes this creator
            // decline.
            return parameters.Keys.Count == 1 && parameters.ContainsKey("waitjob");
        }

        #endregion
    }
}
