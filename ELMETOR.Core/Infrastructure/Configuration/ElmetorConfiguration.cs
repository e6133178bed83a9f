namespace ELMETOR.Core.Infrastructure.Configuration
{
  /// <summary>
  /// Settings fixed at construction.
  /// </summary>
  public class ElmetorConfiguration
  {
    /// <summary>
    /// The key is read lazily from the named file, not here.
    /// </summary>
    public BingKeyLazyLoader BingKey { get; private set; }
    public string TempFolder { get; private set; }
    public bool DeleteTempFolderOnExit { get; private set; }

    /// <summary>
    /// Scheme, host and port that replace those of the service's request URLs; empty for none.
    /// </summary>
    public string ServiceUrl { get; private set; }

    public ElmetorConfiguration(string bingKeyFilename, string tempFolder, bool deleteTempFolderOnExit, string serviceUrl)
    {
      ServiceUrl = serviceUrl;
      BingKey = new BingKeyLazyLoader(bingKeyFilename);
      TempFolder = tempFolder;
      DeleteTempFolderOnExit = deleteTempFolderOnExit;
    }
  }
}
