/*
 * Builds a CleanJobsCommand when cleanjobs is the only parameter; any value given with it is
 * ignored. The job repository and the geocoding and upload services are passed straight on. The
 * command uses the two services to query job states and the repository to remove finished jobs.
 */
using System.Collections.Generic;
using ELMETOR.Core.Model.Services.Jobs;
using ELMETOR.Core.Model.Services.Jobs.Core;
using ELMETOR.Commands.Commands.Implementation.Jobs;
using ELMETOR.Core.Model.Services.Geocoding;
using ELMETOR.Core.Model.Services.Uploading;

namespace ELMETOR.Commands.Commands.Creation.Implementation.Jobs
{
    public class CleanJobsCommandCreator : CommandCreatorBase
    {
        private readonly JobRepository repository;
        private readonly GeocodingService geocodingService;
        private readonly UploadService uploadService;

        public CleanJobsCommandCreator(
            JobRepository repository,
            GeocodingService geocodingService,
            UploadService uploadService)
        {
            this.repository = repository;
            this.geocodingService = geocodingService;
            this.uploadService = uploadService;
        }

        protected override bool Supports(Dictionary<string, string> parameters)
        {
            return parameters.Keys.Count == 1 && parameters.ContainsKey("cleanjobs");
        }

        protected override ICommand Create(Dictionary<string, string> parameters)
        {
            return new CleanJobsCommand(repository, geocodingService, uploadService);
        }
    }
}
