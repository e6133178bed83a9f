/*
 * Makes the service use its own geocode command creator in place of GeocodeCommandCreator when the
 * command dispatcher is built. OverridenType names the creator to replace, and
 * GetCommandCreatorOverride builds the substitute from the shared services.
 */
using System;
using ELMETOR.Commands.Commands.Creation;
using ELMETOR.Commands.Commands.Creation.Implementation;
using ELMETOR.Commands.Initalization;
using ELMETOR.Core.Infrastructure.Logging;
using ELMETOR.Core.Intialization;

namespace ELMETOR.Service.Commands
{
    /// <summary>
    /// Puts ServiceGeocodingCommandCreator in the place of GeocodeCommandCreator.
    /// </summary>
    public class ServiceGeocodingCommandCreatorOverride : ICommandCreatorOverride
    {
        public Type OverridenType
        {
            get { return typeof(GeocodeCommandCreator); }
        }

        public ICommandCreator GetCommandCreatorOverride(ElmetorServicesLocator services, Logger logger)
        {
            // Each call builds a new creator from the services passed in, and this class keeps no
            // state of its own.
            return new ServiceGeocodingCommandCreator(services.GeoService, services.MergingService, services.DataRepository,
                services.JobRepository, services.JobService, services.UploadService, logger);
        }
    }
}
