/*
 * Builds a JobCommand from parsed console parameters when a job file is named, passing its shared
 * services through to the command unchanged.
 */
using System.Collections.Generic;
using ELMETOR.Commands.Commands.Implementation;
using ELMETOR.Core.Infrastructure.Logging;
using ELMETOR.Core.Model.Services;
using ELMETOR.Core.Model.Services.Geocoding;
namespace ELMETOR.Commands.Commands.Creation.Implementation {
    public class JobCommandCreator : CommandCreatorBase {
        private readonly GeocodingService geoService;
        private readonly DataMergingService mergingService;
        private readonly DataRepository dataRepository;
        private readonly Logger logger;
        public JobCommandCreator(GeocodingService geoService, DataMergingService mergingService,
            DataRepository dataRepository, Logger logger) {
            this.geoService = geoService;
            this.mergingService = mergingService;
            this.dataRepository = dataRepository;
            this.logger = logger;
        }
        /// <summary>
        /// Accepts only parameter sets containing the job key; other keys may appear alongside it.
        /// </summary>
        protected override bool Supports(Dictionary<string, string> parameters) {
            return parameters.Count >= 1 && parameters.ContainsKey("job");
        }
        protected override ICommand Create(Dictionary<string, string> parameters) {
            // The job key is indexed directly, so a call without it would throw
            // KeyNotFoundException.
            string jobFilename = parameters["job"];
            bool merge = false;
            // Only the presence of merge counts, not its value: /job=a.job /merge=false still
            // yields merge set to true.
            if (parameters.ContainsKey("merge")) {
                merge = true;
            }
            return new JobCommand(geoService, mergingService, dataRepository, logger, jobFilename, merge);
        }
    }
}
