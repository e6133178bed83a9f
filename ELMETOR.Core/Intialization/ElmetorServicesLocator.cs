/*
 * Holds the services created during initialization, so callers can reach them from one object. The
 * constructor is internal, so only this assembly builds it, and every property is assigned there
 * once.
 */
using ELMETOR.Core.Data.Local;
using ELMETOR.Core.Data.TemporaryFiles;
using ELMETOR.Core.Infrastructure;
using ELMETOR.Core.Infrastructure.Logging;
using ELMETOR.Core.Model.Services.Geocoding;
using ELMETOR.Core.Model.Services;
using ELMETOR.Core.Model.Services.Uploading;
using ELMETOR.Core.Model.Services.Jobs;

namespace ELMETOR.Core.Intialization
{
  public class ElmetorServicesLocator
  {
    public TempFolderManager TempFolderManager { get; private set; }

    /// <summary>
    /// This stays internal. Disposing it disposes the named mutex handle that Initialize created,
    /// which lets another instance in the same directory start.
    /// </summary>
    internal NamedMutexHolder MutexHolder { get; private set; }

    public GeocodingService GeoService { get; private set; }
    
    public DataMergingService MergingService { get; private set; }
    
    public UploadService UploadService { get; private set; }
    
    public AccountService AccountService { get; private set; }
    
    public DataRepository DataRepository { get; private set; }
    
    public DataFormatRecognizer FormatRecognizer { get; private set; }

    /// <summary>
    /// LoggerFactory is the only property with a public setter, so callers can replace it after
    /// construction.
    /// </summary>
    public LoggerFactory LoggerFactory { get; set; }

    public JobRepository JobRepository { get; private set; }
    
    public JobService JobService { get; private set; }

    internal ElmetorServicesLocator(
      TempFolderManager tempFolderManager,
      NamedMutexHolder mutexHolder,
      GeocodingService geoService,
      DataMergingService mergingService,
      UploadService uploadService,
      AccountService accountService,
      DataRepository dataRepository,
      JobRepository jobRepository,
      JobService jobService,
      DataFormatRecognizer formatRecognizer,
      LoggerFactory loggerFactory)
    {
      JobService = jobService;
      JobRepository = jobRepository;
      TempFolderManager = tempFolderManager;
      MutexHolder = mutexHolder;
      GeoService = geoService;
      MergingService = mergingService;
      UploadService = uploadService;
      AccountService = accountService;
      DataRepository = dataRepository;
      FormatRecognizer = formatRecognizer;
      LoggerFactory = loggerFactory;
    }
  }
}
