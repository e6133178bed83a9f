/*
 * Runs batch geocoding through the spatial service's dataflow API. ScheduleGeocoding selects the
 * entities to send, has GeoSerializer write them to a request file, uploads that file to create a
 * job and stores the parsed job in JobRepository. As an IJobStateProvider it then answers status
 * queries by job id, downloads succeeded results as entities or failed output as raw text, and
 * describes aborted or failed jobs. Only job creation throws on an unexpected status code; queries
 * and downloads log the status and still use whatever body came back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using ELMETOR.Core.Model.Data;
using ELMETOR.Core.Data.Remote.Geocoding.Parsing;
using ELMETOR.Core.Data.Remote.Geocoding.Serialization;
using ELMETOR.Core.Infrastructure.Configuration;
using ELMETOR.Core.Infrastructure.Logging;
using ELMETOR.Core.Infrastructure.RemoteCommunication;
using ELMETOR.Core.Model.Services.Jobs;
using ELMETOR.Core.Model.Services.Jobs.Core;
using ELMETOR.Core.Model.Services.Uploading;

namespace ELMETOR.Core.Model.Services.Geocoding
{
    public class GeocodingService : IJobStateProvider
    {
        private const string GeocodingUriTemplate = "https://spatial.virtualearth.net/REST/v1/Dataflows/Geocode?description={0}&input=xml&output=xml&key={1}";
        private const string JobStatusUriTemplate = "https://spatial.virtualearth.net/REST/v1/dataflows/geocode/{0}?output=xml&key={1}";
        private const string GeocodingResultUriTemplate = "https://spatial.virtualearth.net/REST/v1/dataflows/geocode/{0}/output/succeeded?output=xml&key={1}";
        private const string GeocodingFailureUriTemplate = "https://spatial.virtualearth.net/REST/v1/dataflows/geocode/{0}/output/failed?key={1}";
        private readonly GeoSerializer geoSerializer;
        private readonly GeoResponseParser geoParser;
        private readonly ServiceClient serviceClient;
        private readonly Logger logger;
        private readonly JobRepository jobRepository;
        private readonly BingKeyLazyLoader bingKey;
        
        internal GeocodingService(GeoSerializer geoSerializer, GeoResponseParser geoParser, ServiceClient serviceClient, Logger logger, JobRepository jobRepository, BingKeyLazyLoader bingKey)
        {
            this.geoSerializer = geoSerializer;
            this.geoParser = geoParser;
            this.serviceClient = serviceClient;
            this.logger = logger;
            this.jobRepository = jobRepository;
            this.bingKey = bingKey;
        }

        public GeocodeJob ScheduleGeocoding(ElmetorData elmetorData, GeocodingMode geocodingMode)
        {
            logger.Log("Creating geocoding job");
            // The check comes first, so an empty selection fails early. For example, with 10
            // entities that all have valid coordinates, Empty mode would send nothing, and this
            // throws ArgumentException.
            if (!GeocodingNeeded(elmetorData, geocodingMode))
            {
                throw new ArgumentException("Cannot create job. No data for geocoding");
            }
            // The same filter runs again to get the array to send; with 10 entities of which 7
            // have valid coordinates, Empty mode keeps the other 3.
            var entities = FilterOutReadyEntities(elmetorData.Entities, geocodingMode);
         
            var filename = PrepareGeocodingRequest(geocodingMode, entities);
            // The serialized request file is streamed as the request body and closed once the
            // response is handled, including when this throws.
            using (var file = new FileStream(filename, FileMode.Open))
            {
                // The description is the mode name plus a local yyyy-MM-dd-HH-mm-ss timestamp.
                string description = "Geocoding mode: " + geocodingMode + " " + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
                var response = serviceClient.SendRequest(string.Format(GeocodingUriTemplate, description, bingKey), file);
                if (response.Status != HttpStatusCode.Created)
                {
                    logger.Log("Error creating geocoding job.", response);
                    throw new Exception("Error creating geoconding job.");
                }
                return CreateJobFromResponse(elmetorData, geocodingMode, response);
            }
        }

        private GeocodeJob CreateJobFromResponse(ElmetorData elmetorData, GeocodingMode geocodingMode, RequestResult response)
        {
            // The parser builds the job from the creation response; the source file's name and
            // format and the mode are then copied onto it before it is saved.
            var job = geoParser.ParseCreateGeocodingJobResponse(response.Content);
            job.OriginalFilename = elmetorData.OriginalFilename;
            job.OriginalFormat = elmetorData.OriginalFormat;
            job.Mode = geocodingMode;
            jobRepository.Save(job);
            return job;
        }

        private string PrepareGeocodingRequest(GeocodingMode geocodingMode, EntityValue[] entities)
        {
            string filename;
            // Reverse mode gets a reverse geocoding request and every other mode a forward one;
            // the serializer writes the file and returns its name.
            if (geocodingMode == GeocodingMode.Reverse)
            {
                filename = geoSerializer.SerializeToReverseGeoRequest(entities);
            }
            else
            {
                filename = geoSerializer.SerializeToGeoRequest(entities);
            }
            return filename;
        }

        public JobState QueryState(string jobId)
        {
            var response = serviceClient.SendRequest(string.Format(JobStatusUriTemplate, jobId, bingKey), "GET");

            if (response.Status != HttpStatusCode.OK)
            {
                logger.Log("Error getting geocoding job status.", response);
            }

            // The body is parsed even after a logged non-200 status, so a failed request shows up
            // as whatever the parser makes of that body.
            return geoParser.ParseJobStatusResponse(jobId, response.Content);
        }

        public EntityValue[] DownloadSuccessfulGecodingResult(string jobId)
        {
            logger.Log("Downloading geocoding results for job: " + jobId);
            var response = serviceClient.SendRequest(string.Format(GeocodingResultUriTemplate, jobId, bingKey), "GET");

            if (response.Status != HttpStatusCode.OK)
            {
                logger.Log("Error downloading gecoding results.", response);
            }

            return geoParser.ParseGetGeocodingResultResponse(response.Content);
        }

        public string DownloadFailedGeocodingResult(string jobId)
        {
            logger.Log("Downloading failure information for job: " + jobId);
            var response = serviceClient.SendRequest(string.Format(GeocodingFailureUriTemplate, jobId, bingKey), "GET");

            if (response.Status != HttpStatusCode.OK)
            {
                logger.Log("Error downloading geocoding failure results.", response);
            }
            return response.Content;
        }

        public string GetJobProblemDescription(JobState jobState)
        {
            if (jobState.Status == JobStatus.Aborted)
            {
                return "Job has been aborted.\n" + jobState.AbortReason;
            }
            // EndResult is read only once Status is Completed, and this branch makes another
            // request to fetch the failure output. Any other state yields an empty string.
            if (jobState.Status == JobStatus.Completed && jobState.EndResult.ComplitionStatus == JobComplitionStatus.Failure)
            {
                return DownloadFailedGeocodingResult(jobState.Id);
            }
            return String.Empty;
        }

        private static EntityValue[] FilterOutReadyEntities(IEnumerable<EntityValue> entities, GeocodingMode geocodingMode)
        {
            if (geocodingMode == GeocodingMode.Empty)
            {
                // Empty mode skips entities that already have valid coordinates; other modes send
                // all entities.
                return entities.Where(e => !e.HasValidCoordinates()).ToArray();
            }
            return entities.ToArray();
        }

        public bool GeocodingNeeded(ElmetorData data, GeocodingMode geocodingMode)
        {
            // Runs the same filter, so this is true exactly when ScheduleGeocoding would have
            // something to send.
            return FilterOutReadyEntities(data.Entities, geocodingMode).Length > 0;
        }
    }
}
