/*
 * Builds the upload data provider for a file from its recognized format. XML goes to
 * XmlDataDataProvider as it stands, and tab, pipe and comma files go to CsvDataDataProvider with
 * the entity type name, which only the delimited files use. The provider is initialized before it
 * is returned.
 */
using ELMETOR.Core.Data.Local;

namespace ELMETOR.Core.Model.Services.Uploading.DataProviders
{
    /// <summary>
    /// Gives an initialized provider for an upload file of the recognized format.
    /// </summary>
    public class DataProviderFactory
    {
        private readonly DataFormatRecognizer recognizer;

        public DataProviderFactory(DataFormatRecognizer recognizer)
        {
            this.recognizer = recognizer;
        }

        public IDataProvider Create(string filename, string entityTypeName)
        {
            var format = recognizer.Recognize(filename);
            IDataProvider provider = format == DataFormat.Xml
                ? new XmlDataDataProvider(filename)
                : new CsvDataDataProvider(filename, entityTypeName, format);
            provider.Initialize();
            return provider;
        }
    }
}
