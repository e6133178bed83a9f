using ELMETOR.Core.Data.Local.Csv.Seralization;
using ELMETOR.Core.Data.Local.Xml.Seralization;

namespace ELMETOR.Core.Data.Local
{
    /// <summary>
    /// Gives the serializer that writes the given format.
    /// </summary>
    public class LocalDataSerializerFactory
    {
        public ISerializer Create(DataFormat format)
        {
            return format == DataFormat.Xml ? new XmlFormatSerializer() : new CsvFormatSerializer(format);
        }
    }
}
