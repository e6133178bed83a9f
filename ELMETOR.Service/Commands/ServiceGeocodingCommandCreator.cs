/*
 * Builds geocoding commands for the service so that results are always written to a timestamped
 * file instead of anywhere else. The override lets the base class turn the raw parameters into a
 * configuration, then forces file output and derives the output name from the input name. It then
 * passes the finished configuration to the base Create overload.
 */
using ELMETOR.Commands.Commands;
using ELMETOR.Commands.Commands.Creation.Implementation;
using ELMETOR.Commands.Commands.Implementation;
using ELMETOR.Core.Infrastructure.Logging;
using ELMETOR.Core.Model.Services;
using ELMETOR.Core.Model.Services.Jobs;
using System;
using System.Collections.Generic;
using System.IO;

namespace ELMETOR.Service.Commands
{
    public class ServiceGeocodingCommandCreator : GeocodeCommandCreator
    {
        public ServiceGeocodingCommandCreator(ELMETOR.Core.Model.Services.Geocoding.GeocodingService geoService, ELMETOR.Core.Model.Services.DataMergingService mergingService, ELMETOR.Core.Model.Services.DataRepository dataRepository, JobRepository jobRepository, JobService jobService, ELMETOR.Core.Model.Services.Uploading.UploadService uploadService, Logger logger)
            : base(geoService, dataRepository, jobRepository, jobService, uploadService, logger)
        {
        }

        protected override ICommand Create(Dictionary<string, string> parameters)
        {
            var configuration = CreateConfiguration(parameters);
            configuration.StoreInOutputFile = true;
            // Only the input's file name is kept, not its directory, so data.csv becomes
            // ..\geocoded\data_<yyyyMMddHHmmss>.csv in local time; the timestamp goes to the
            // second.
            configuration.OutputFilename = "..\\geocoded\\" + AppendDate(configuration.InputFilename);

            return Create(configuration);
        }

        private static string AppendDate(string filename)
        {
            return Path.GetFileNameWithoutExtension(filename)
                + DateTime.Now.ToString("_yyyyMMddHHmmss")
                + Path.GetExtension(filename);
        }
    }
}
