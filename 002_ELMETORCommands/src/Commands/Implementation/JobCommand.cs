using ELMETOR.Core.Infrastructure.Logging;
using ELMETOR.Core.Model.Services;
using ELMETOR.Core.Model.Services.Geocoding;
namespace ELMETOR.Commands.Commands.Implementation {
    /// <summary>
    /// Built by JobCommandCreator from the /job and /merge parameters; it only stores the job file
    /// name, the merge flag and the services the job needs.
    /// </summary>
    public class JobCommand : CommandBase {
        private readonly string jobFilename;
        private readonly bool merge;
        private readonly GeocodingService geoService;
        private readonly DataMergingService mergingService;
        private readonly DataRepository dataRepository;
        private readonly Logger logger;
        public JobCommand(GeocodingService geoService, DataMergingService mergingService,
            DataRepository dataRepository, Logger logger, string jobFilename, bool merge) {
            this.geoService = geoService;
            this.mergingService = mergingService;
            this.dataRepository = dataRepository;
            this.logger = logger;
            this.jobFilename = jobFilename;
            this.merge = merge;
        }
        /// <summary>
        /// Does nothing yet, so running a job command has no effect beyond any dispatcher events
        /// fired around it.
        /// </summary>
        public override CommandResult Execute(ExecutionContext context) {
            return CommandResult.Success();
        }
    }
}
