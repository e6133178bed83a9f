/*
 * Builds the object graph in dependency order: named loggers first, then configuration, whose temp
 * folder, service URL and key feed the file, network and service objects. Single instances of
 * ServiceClient, JobRepository, DataRepository, FilenameProvider and DataFormatRecognizer are
 * shared by several services. GeocodingService is built before JobService and DataMergingService
 * because both take it. Each call to Build creates a new graph.
 */
using ELMETOR.Core.Data.Local;
using ELMETOR.Core.Data.Local.Jobs;
using ELMETOR.Core.Data.Local.Schema;
using ELMETOR.Core.Data.Remote.Account;
using ELMETOR.Core.Data.Remote.Geocoding.Parsing;
using ELMETOR.Core.Data.Remote.Geocoding.Serialization;
using ELMETOR.Core.Data.Remote.Upload;
using ELMETOR.Core.Data.TemporaryFiles;
using ELMETOR.Core.Infrastructure;
using ELMETOR.Core.Infrastructure.Configuration;
using ELMETOR.Core.Infrastructure.Logging;
using ELMETOR.Core.Infrastructure.RemoteCommunication;
using ELMETOR.Core.Infrastructure.TransferProgress;
using ELMETOR.Core.Model.Services;
using ELMETOR.Core.Model.Services.Geocoding;
using ELMETOR.Core.Model.Services.Jobs;
using ELMETOR.Core.Model.Services.Uploading;
using ELMETOR.Core.Model.Services.Uploading.DataProviders;

namespace ELMETOR.Core.Intialization
{
    /// <summary>
    /// Composition root. Builds every service once and hands the shared instances to
    /// ElmetorServicesLocator.
    /// </summary>
    public class ElmetorModule
    {
        public ElmetorServicesLocator Build()
        {
            // Every logger comes from this one factory, which is also handed to the locator.
            var loggerFactory = new LoggerFactory();

            // Each service gets its own named logger, while globalLogger is shared by temp files,
            // the data repository, both job serializers and NamedMutexHolder.
            var globalLogger = loggerFactory.Create("Global");
            var geoServiceLogger = loggerFactory.Create("Geocoding");
            var transferLogger = loggerFactory.Create("Transfer");
            var accountServiceLogger = loggerFactory.Create("Account");
            var uploadServiceLogger = loggerFactory.Create("Upload");
            var mergingServiceLogger = loggerFactory.Create("Merging");
            var jobServiceLogger = loggerFactory.Create("Jobs");

            // Throws ConfigurationErrorsException when the "elmetor" section is missing, before
            // anything else is built.
            var configuration = new ConfigurationLoader().Load();

            // FilenameProvider and TempFolderManager receive the same TempFolder value, so
            // generated paths fall inside the folder the manager is given.
            var filenameProvider = new FilenameProvider(configuration.TempFolder);
            var tempFolderManager = new TempFolderManager(globalLogger, configuration.TempFolder, configuration.DeleteTempFolderOnExit);

            // The same recognizer serves local parsing, upload data providers and the locator.
            var dataFormatRecognizer = new DataFormatRecognizer();
            var dataParserFactory = new LocalDataParserFactory(dataFormatRecognizer);
            var dataSerializerFactory = new LocalDataSerializerFactory();
            var dataRepository = new DataRepository(dataParserFactory, dataSerializerFactory, filenameProvider, globalLogger);

            // Every service that talks through serviceClient has its transfer progress written to
            // the Transfer logger.
            var transferReportingStreamProvider = new ReportingStreamFactory(transferLogger);

            var serviceClient = new ServiceClient(transferReportingStreamProvider, configuration.ServiceUrl);

            var dataProviderFactory = new DataProviderFactory(dataFormatRecognizer);

            // This one repository instance is passed to the upload, geocoding and job services.
            var jobRepository = new JobRepository(new GeocodeJobSerializer(globalLogger), new UploadJobSerializer(globalLogger));

            var accountService = new AccountService(new AccountRequestSerializer(), serviceClient, new XmlSchemaSerializer(), accountServiceLogger, configuration.BingKey);
            var uploadService = new UploadService(dataProviderFactory, dataRepository, jobRepository, serviceClient, new UploadResponseParser(), uploadServiceLogger, configuration.BingKey);

            // GeoSerializer takes the shared filenameProvider, so its temporary files use the
            // configured temp folder.
            var geoService = new GeocodingService(new GeoSerializer(filenameProvider), new GeoResponseParser(), serviceClient, geoServiceLogger, jobRepository, configuration.BingKey);

            // Both services below take geoService, and JobService also takes uploadService, so
            // they must be built after them.
            var jobService = new JobService(jobRepository, geoService, uploadService, jobServiceLogger);
            var mergingService = new DataMergingService(geoService, dataRepository, mergingServiceLogger);

            var singleInstanceManager = new NamedMutexHolder(globalLogger);

            return new ElmetorServicesLocator(tempFolderManager, singleInstanceManager, geoService, mergingService, uploadService, accountService, dataRepository, jobRepository, jobService, dataFormatRecognizer, loggerFactory);
        }
    }
}
