using System;
using System.IO;
using ELMETOR.Core.Data.Local;

namespace ELMETOR.Core.Model.Services.Uploading.DataProviders
{
    /// <summary>
    /// Uploads an XML data file as it stands: its inline schema already names the entity type.
    /// </summary>
    public class XmlDataDataProvider : DataProviderBase, IDataProvider, IDisposable
    {
        private readonly string filePath;

        public XmlDataDataProvider(string filePath)
            : base(DataFormat.Xml)
        {
            this.filePath = filePath;
        }

        public void Initialize()
        {
            var data = File.ReadAllBytes(filePath);
            MemoryStream.Write(data, 0, data.Length);
        }
    }
}
