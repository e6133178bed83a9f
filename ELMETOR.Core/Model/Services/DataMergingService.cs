/*
 * Downloads successful geocoding results for a job, copies chosen attributes into the matching
 * original entities and saves the original data to a file. Entities are matched by primary key
 * value. Reverse mode copies a fixed list of address attributes, and any other mode copies
 * Longitude and Latitude. The original EntityValue objects are changed in place, so the caller's
 * data is modified.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ELMETOR.Core.Model.Data;
using ELMETOR.Core.Infrastructure.Logging;
using ELMETOR.Core.Model.Services.Geocoding;
using ELMETOR.Core.Model.Services.Jobs;

namespace ELMETOR.Core.Model.Services
{
    public class DataMergingService
    {
        private readonly GeocodingService geoService;
        private readonly DataRepository dataRepository;
        private readonly Logger logger;

        internal DataMergingService(GeocodingService geoService, DataRepository dataRepository, Logger logger)
        {
            this.geoService = geoService;
            this.dataRepository = dataRepository;
            this.logger = logger;
        }

        public void DownloadGeoResultsAndMerge(GeocodeJob job, ElmetorData originalData, string outputFilename)
        {
            logger.Log("Merging data for job " + job.Description);
            var geoData = geoService.DownloadSuccessfulGecodingResult(job.Id);
            // Merge changes originalData.Entities in place, and that same object is then saved.
            Merge(originalData.Entities, geoData, job.Mode);
            dataRepository.SaveToFile(originalData, outputFilename);
        }

        private void Merge(IEnumerable<EntityValue> originalData, EntityValue[] geoData, GeocodingMode geocodingMode)
        {
            logger.Log("Merging geocoding results with original data (mode=" + geocodingMode + ")");
            // Any mode other than Reverse takes the coordinate update.
            var updatingFunction = geocodingMode == GeocodingMode.Reverse ? UpdateReverseGeoData : (Func<EntityValue, EntityValue, EntityValue>)UpdateGeoData;

            geoData = FilterOutUnsuccessfulResults(geoData);
            // Join is lazy, so ToList is what runs the update function. Unmatched entities stay
            // unchanged, and if several results share a key they are applied in order, so the last
            // wins.
            originalData.Join(geoData, oe => oe.PrimaryKeyValue, ge => ge.PrimaryKeyValue, updatingFunction).ToList();
        }

        private EntityValue[] FilterOutUnsuccessfulResults(IEnumerable<EntityValue> geoData)
        {
            var geoErrors = geoData.Where(e => !e.HasValidCoordinates());
            geoErrors.ToList().ForEach(ge => logger.Log("No geodata for entity: " + ge));

            // geoErrors is a deferred query, so it runs again for every Contains check.
            return geoData.Where(ge => !geoErrors.Contains(ge)).ToArray();
        }

        /// <summary>
        /// Copies each listed address attribute from the geocoding result into the original entity
        /// and returns that same original object.
        /// </summary>
        private static EntityValue UpdateReverseGeoData(EntityValue orignial, EntityValue geo)
        {
            string[] addressAttributes = { "AddressLine", "AdminDistrict", "CountryRegion", "District", "FormattedAddress", "Locality", "PostalCode", "PostalTown", "DisplayName", "EntityType" };
            foreach (var addressAttribute in addressAttributes)
            {
                orignial.UpdateAttributeFromOtherEntity(geo, addressAttribute);
            }
            return orignial;
        }

        /// <summary>
        /// Copies only Longitude and Latitude and returns the same original object.
        /// </summary>
        private static EntityValue UpdateGeoData(EntityValue orignial, EntityValue geo)
        {
            orignial.UpdateAttributeFromOtherEntity(geo, "Longitude");
            orignial.UpdateAttributeFromOtherEntity(geo, "Latitude");
            return orignial;
        }
    }
}
