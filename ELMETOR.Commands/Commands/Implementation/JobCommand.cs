/*
 * Reports a geocode job's status on the console and can merge its geocoded results back into the
 * data file the job came from. Execute loads the job description from disk, asks the geocoding
 * service for the job's state and prints it. It stops there unless merging was requested and data
 * is available.
 */
using System;
using ELMETOR.Core.Data.Local.Jobs;
using ELMETOR.Core.Infrastructure.Logging;
using ELMETOR.Core.Model.Services;
using ELMETOR.Core.Model.Services.Geocoding;
using ELMETOR.Core.Model.Services.Jobs.Core;
namespace ELMETOR.Commands.Commands.Implementation {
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
        /// Reads the geocode job from its job file and prints its state; with merge and the
        /// job's data available, merges the results into the job's original file.
        /// </summary>
        public override CommandResult Execute(ExecutionContext context) {
            var job = new GeocodeJobSerializer(logger).Deserialize(jobFilename);
            JobState state = geoService.QueryState(job.Id);
            // Prints, for example, "Geocode Job 7: Pending"; any other status appends the end
            // result's ComplitionStatus after a space.
            Console.WriteLine("Geocode Job {0}: {1}{2}", job.Id, state.Status,
                state.Status == JobStatus.Pending ? string.Empty : " " + state.EndResult.ComplitionStatus);
            if (!merge) {
                return CommandResult.Success();
            }
            // Requesting a merge when no data is ready gives a warning result rather than a
            // failure, and the status line has already been printed.
            if (!state.DataAvailable) {
                return CommandResult.Warning("No geocoded data available for job " + job.Id);
            }
            // The original file is both the source loaded for merging and the destination passed
            // to the merge.
            mergingService.DownloadGeoResultsAndMerge(job, dataRepository.LoadFromFile(job.OriginalFilename), job.OriginalFilename);
            return CommandResult.Success();
        }
    }
}
