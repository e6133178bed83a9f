/*
 * Uploads entity data to a named data source as a LoadDataSource dataflow job and reports that
 * job's state. The public ScheduleUpload validates the data, writes it to an upload file through
 * DataRepository, wraps the file in an IDataProvider and hands it to the private overload. That
 * overload builds the request URL, sends the provider's contents and parses the created job. The
 * job then gets its record count and data source name and is saved in JobRepository. QueryState
 * polls a job by id for IJobStateProvider callers.
 */
using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;
using ELMETOR.Core.Model.Data;
using ELMETOR.Core.Data.Local;
using ELMETOR.Core.Data.Remote.Upload;
using ELMETOR.Core.Infrastructure.Configuration;
using ELMETOR.Core.Infrastructure.RemoteCommunication;
using ELMETOR.Core.Model.Services.Jobs;
using ELMETOR.Core.Model.Services.Jobs.Core;
using ELMETOR.Core.Infrastructure.Logging;
using ELMETOR.Core.Model.Services.Uploading.DataProviders;
using System.IO;
using ELMETOR.Core.Model.Validation;

namespace ELMETOR.Core.Model.Services.Uploading
{
    public class UploadService : IJobStateProvider
    {
        private const string GetStatusQueryTemplate = "https://spatial.virtualearth.net/REST/v1/Dataflows/LoadDataSource/{0}?output=xml&key={1}";
        private const string UploadDataQueryTemplate = "https://spatial.virtualearth.net/REST/v1/Dataflows/LoadDataSource?";
        private readonly DataProviderFactory dataProviderFactory;
        private readonly DataRepository dataRepository;
        private readonly JobRepository jobRepository;
        private readonly Logger logger;
        private readonly ServiceClient serviceClient;
        private readonly UploadResponseParser parser;
        private readonly BingKeyLazyLoader bingKey;

        internal UploadService(DataProviderFactory dataProviderFactory, DataRepository dataRepository,
                               JobRepository jobRepository, ServiceClient serviceClient, UploadResponseParser parser,
                               Logger logger, BingKeyLazyLoader bingKey)
        {
            this.dataProviderFactory = dataProviderFactory;
            this.dataRepository = dataRepository;
            this.jobRepository = jobRepository;
            this.logger = logger;
            this.serviceClient = serviceClient;
            this.parser = parser;
            this.bingKey = bingKey;
        }

        public UploadJob ScheduleUpload(ElmetorData data, string dataSourceName, DataFormat dataFormat, string entityTypeName, string queryKey)
        {
            logger.Log("Starting upload for data source: " + dataSourceName);
            var validationResut = data.Validate();
            // Any status other than Success stops the upload with a DataException before any file
            // is written.
            if (validationResut.Status != ValidationStatus.Success)
            {
                throw new DataException("Upload data validation error: " + validationResut.Description);
            }
            string filename = dataRepository.SaveForUpload(data.Entities, dataFormat, entityTypeName, "upload");
            // The provider is disposed once the job is created and saved, or when scheduling
            // throws.
            using (var provider = dataProviderFactory.Create(filename, entityTypeName))
            {
                var job = ScheduleUpload(provider, dataSourceName, queryKey);
                // This counts every entity in data and is taken from the input, not from the
                // service response.
                job.RecordsNumber = data.Entities.Length;
                job.DataSourceName = dataSourceName;
                jobRepository.Save(job);
                return job;
            }
        }

        private UploadJob ScheduleUpload(IDataProvider dataProvider, string dataSourceName, string queryKey)
        {
            var queryParameters = new StringBuilder();
            // Each value except queryKey passes through Uri.EscapeUriString; input is taken from
            // the provider's format.
            queryParameters.Append("dataSourceName=").Append(Uri.EscapeUriString(dataSourceName));
            queryParameters.Append("&");
            queryParameters.Append("loadOperation=").Append(Uri.EscapeUriString("complete"));
            queryParameters.Append("&");
            queryParameters.Append("input=").Append(Uri.EscapeUriString(dataProvider.Format.Value));
            queryParameters.Append("&");
            queryParameters.Append("output=").Append(Uri.EscapeUriString("xml"));
            queryParameters.Append("&");
            queryParameters.Append("key=").Append(Uri.EscapeUriString(bingKey.Value));
            // queryKey is added only when non-empty and is appended as given, without escaping.
            if (!string.IsNullOrEmpty(queryKey))
            {
                queryParameters.Append("&queryKey=").Append(queryKey);
            }
            string url = UploadDataQueryTemplate + queryParameters;
            var response = serviceClient.SendRequest(url, dataProvider);
            // Only 201 Created means the job was made; any other code is logged and thrown.
            if (response.Status != HttpStatusCode.Created)
            {
                logger.Log("Error uploading data.", response);
                throw new Exception("Cannot upload data.");
            }

            return parser.ParseCreateUploadJobResponse(response.Content);
        }

        public JobState QueryState(string jobId)
        {
            var requestUrl = string.Format(GetStatusQueryTemplate, jobId, bingKey);
            var response = serviceClient.SendRequest(requestUrl, "GET");
            // There is no status check: the body is parsed whatever code came back, with no log
            // entry on failure.
            return parser.ParseGetStatusResponse(jobId, response.Content);
        }
    }
}
