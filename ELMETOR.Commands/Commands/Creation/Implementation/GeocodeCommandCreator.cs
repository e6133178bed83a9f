/*
 * Turns a parsed command-line parameter dictionary into a GeocodeCommand. Supports accepts the
 * dictionary only when it holds both geocode and mode. CreateConfiguration converts the entries
 * into a GeocodeCommandConfiguration, and Create passes that configuration to the command along
 * with the services received in the constructor. Optional switches are detected by the presence of
 * their keys, so their values matter only where a file name, job id or target is read from them.
 */
namespace ELMETOR.Commands.Commands.Creation.Implementation
{
    using System;
    using System.Collections.Generic;

    using ELMETOR.Commands.Commands.Implementation;
    using ELMETOR.Core.Data.Local;
    using ELMETOR.Core.Infrastructure.Logging;
    using ELMETOR.Core.Model.Services;
    using ELMETOR.Core.Model.Services.Geocoding;
    using ELMETOR.Core.Model.Services.Jobs;
    using ELMETOR.Core.Model.Services.Uploading;

    public class GeocodeCommandCreator : CommandCreatorBase
    {
        private readonly GeocodingService geoService;
        private readonly DataRepository dataRepository;
        private readonly JobRepository jobRepository;
        private readonly JobService jobService;
        private readonly UploadService uploadService;
        private readonly Logger logger;

        /// <summary>
        /// Each command created by this instance receives these same service instances.
        /// </summary>
        public GeocodeCommandCreator(GeocodingService geoService, DataRepository dataRepository, JobRepository jobRepository, JobService jobService, UploadService uploadService, Logger logger)
        {
            this.geoService = geoService;
            this.dataRepository = dataRepository;
            this.jobRepository = jobRepository;
            this.jobService = jobService;
            this.uploadService = uploadService;
            this.logger = logger;
        }

        protected override bool Supports(Dictionary<string, string> parameters)
        {
            // The two required keys already imply Count >= 2, and extra keys such as outfile or
            // upload do not stop the match.
            return parameters.Count >= 2
                   && parameters.ContainsKey("geocode")
                   && parameters.ContainsKey("mode");
        }

        protected GeocodeCommandConfiguration CreateConfiguration(Dictionary<string, string> parameters)
        {

            // Both keys are read without checks, so this relies on Supports having accepted the
            // dictionary; otherwise the indexer throws KeyNotFoundException.
            string inputFilename = parameters["geocode"];
            string modeString = parameters["mode"];
            GeocodingMode mode;
            // The match is case-sensitive: mode=all gives GeocodingMode.All, but mode=All falls to
            // the default branch and throws.
            switch (modeString)
            {
                case "all": 
                    mode = GeocodingMode.All; 
                    break;
                case "empty": 
                    mode = GeocodingMode.Empty;
                    break;
                case "reverse":
                    mode = GeocodingMode.Reverse;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Unsupported mode type: " + modeString);
            }

            bool storeInOutputFile = false;
            string resultFile = string.Empty;
            // The presence of outfile alone sets storeInOutputFile; the file name may be whatever
            // value was passed.
            if (parameters.ContainsKey("outfile"))
            {
                storeInOutputFile = true;
                resultFile = parameters["outfile"];
            }

            bool resumeCompletedJob = false;
            string previousJobId = string.Empty;
            // As with outfile, the key's presence alone turns resuming on; WaitJobCommand adds
            // this key, with a completed job's id as its value, when it dispatches that job's
            // command again.
            if (parameters.ContainsKey("resumeCompletedJob"))
            {
                resumeCompletedJob = true;
                previousJobId = parameters["resumeCompletedJob"];
            }

            // These defaults stay in place when upload is absent: no upload, empty target strings,
            // and Comma as the format with hasTransform false.
            bool upload = false;
            string targetName = string.Empty;
            string targetEntity = string.Empty;
            string queryKey = string.Empty;

            bool hasTransform = false;
            DataFormat transform = DataFormat.Comma;

            // The keys name, entity and queryKey and the format switches are read only inside this
            // branch, so they are ignored without upload.
            if (parameters.ContainsKey("upload"))
            {
                upload = true;
                // If either key is missing, creation stops with an ArgumentException before any
                // command is built.
                if (!parameters.ContainsKey("name") || !parameters.ContainsKey("entity"))
                {
                    throw new ArgumentException(
                        "/name and /entity parameters must be specified if the /upload option is specified.");
                }

                targetName = parameters["name"];
                targetEntity = parameters["entity"];
                if (parameters.ContainsKey("queryKey"))
                {
                    queryKey = parameters["queryKey"];
                }

                // The format switches are checked in the order pipe, tab, XML, and each one
                // overwrites the last, so toPipe with toTab yields Tab and all three yield Xml.
                if (parameters.ContainsKey("toPipe"))
                {
                    hasTransform = true;
                    transform = DataFormat.Pipe;
                }

                if (parameters.ContainsKey("toTab"))
                {
                    hasTransform = true;
                    transform = DataFormat.Tab;
                }

                if (parameters.ContainsKey("toXML"))
                {
                    hasTransform = true;
                    transform = DataFormat.Xml;
                }
            }

            return new GeocodeCommandConfiguration(inputFilename, mode, storeInOutputFile, resultFile, hasTransform, transform, upload, targetName,
                                        targetEntity, queryKey, resumeCompletedJob, previousJobId);
        }

        protected ICommand Create(GeocodeCommandConfiguration configuration)
        {
            return new GeocodeCommand(this.geoService, this.dataRepository, this.uploadService, this.jobRepository, this.jobService,
                                      this.logger, configuration);
        }

        /// <summary>
        /// An exception from CreateConfiguration propagates out of here, and no command is built.
        /// </summary>
        protected override ICommand Create(Dictionary<string, string> parameters)
        {
            GeocodeCommandConfiguration configuration = this.CreateConfiguration(parameters);
            return this.Create(configuration);
        }
    }
}
