/*
 * Carries out account-level operations against the spatial data service's REST API: listing the
 * account's data sources, finding one by name, deleting one and downloading its schema. Each call
 * fills a URL template with the key, sends it through ServiceClient and checks the status code.
 * Listing and lookup throw on any status but 200. Delete and schema download only log a failure
 * and return the status name. AccountRequestSerializer turns listing bodies into DataSourceInfo
 * objects.
 */
using System;
using System.Linq;
using ELMETOR.Core.Data.Local.Schema;
using ELMETOR.Core.Data.Remote.Account;
using ELMETOR.Core.Infrastructure.Configuration;
using ELMETOR.Core.Infrastructure.Logging;
using ELMETOR.Core.Infrastructure.RemoteCommunication;
using System.Net;

namespace ELMETOR.Core.Model.Services
{
    public class AccountService
    {
        private const string InfoQueryTemplate = "https://spatial.virtualearth.net/REST/v1/data?&key={0}";
        private const string DeleteQueryTemplate = "https://spatial.virtualearth.net/REST/v1/data/{0}/{1}?key={2}";
        private const string DownloadSchemaQueryTemplate = "https://spatial.virtualearth.net/REST/v1/data/{0}/{1}/$metadata?key={2}";
        private readonly BingKeyLazyLoader bingKey;
        private readonly AccountRequestSerializer serializer;
        private readonly ServiceClient serviceClient;
        private readonly XmlSchemaSerializer schemaSerializer;
        private readonly Logger logger;

        internal AccountService(AccountRequestSerializer serializer, ServiceClient serviceClient, XmlSchemaSerializer schemaSerializer, Logger logger, BingKeyLazyLoader bingKey)
        {
            this.serializer = serializer;
            this.serviceClient = serviceClient;
            this.schemaSerializer = schemaSerializer;
            this.logger = logger;
            this.bingKey = bingKey;
        }

        public DataSourceInfo[] GetAccountGeneralInforamtion()
        {
            logger.Log("Downloading data sources list.");
            var response = serviceClient.SendRequest(string.Format(InfoQueryTemplate, bingKey), "GET");
            if (response.Status != HttpStatusCode.OK)
            {
                logger.Log("Error getting data sources list.", response);
                throw new Exception("Cannot download data sources list.");
            }

            // ParseDataSourcesXml already returns an array; ToArray makes a fresh copy for the
            // caller.
            var dataSourceInfos = serializer.ParseDataSourcesXml(response.Content);
            return dataSourceInfos.ToArray();
        }

        public DataSourceInfo GetDataSourceInformation(string dataSourceName)
        {
            logger.Log("Downloading information for data source: " + dataSourceName);
            // There is no per-name request here: the full list is downloaded and filtered locally,
            // so this costs the same request as GetAccountGeneralInforamtion.
            var response = serviceClient.SendRequest(string.Format(InfoQueryTemplate, bingKey), "GET");
            if (response.Status != HttpStatusCode.OK)
            {
                logger.Log("Error getting data source info.", response);
                throw new Exception("Cannot download info for data source: " + dataSourceName);
            }

            var dataSourceInfos = serializer.ParseDataSourcesXml(response.Content);
            // Names must match exactly and case-sensitively. When several match, the first in the
            // listing wins; when none match, this throws.
            if (!dataSourceInfos.Any(ds => ds.Name == dataSourceName))
            {
                throw new Exception("No data source exists with name: " + dataSourceName);
            }
            return dataSourceInfos.First(ds => ds.Name == dataSourceName);
        }

        public string DeleteDataSource(string accessId, string dataSourceName)
        {
            logger.Log("Deleting data source: " + dataSourceName);
            var queryUrl = string.Format(DeleteQueryTemplate, accessId, dataSourceName, bingKey);
            var response = serviceClient.SendRequest(queryUrl, "DELETE");
            // A delete counts as accepted only on 202 Accepted; other codes are logged but still
            // returned, not thrown.
            if (response.Status != HttpStatusCode.Accepted)
            {
                logger.Log("Error deleting data source.", response);
            }
            // Returns the status member name, e.g. "Accepted", or null when the code has no named
            // member.
            return Enum.GetName(typeof(HttpStatusCode), response.Status);
        }

        public string DownloadSchema(string dataSourceName)
        {
            // The schema URL needs the data source's AccessId, so this first makes a listing
            // request and throws if the name is unknown.
            var dataSourceInfo = GetDataSourceInformation(dataSourceName);
            var queryUrl = string.Format(DownloadSchemaQueryTemplate, dataSourceInfo.AccessId, dataSourceName, bingKey);
            var response = serviceClient.SendRequest(queryUrl, "GET");
            if (response.Status != HttpStatusCode.OK)
            {
                logger.Log("Error downloading schema.", response);
            }
            else
            {
                // Only a 200 body is written, as "<name>.xsd".
                schemaSerializer.Serialize(response.Content, dataSourceName + ".xsd");
            }
            return Enum.GetName(typeof(HttpStatusCode), response.Status);
        }
    }
}
