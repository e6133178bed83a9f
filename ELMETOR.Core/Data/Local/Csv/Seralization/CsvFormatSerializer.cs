using System.IO;
using System.Linq;
using ELMETOR.Core.Data.Local.Csv.Parsing;
using ELMETOR.Core.Model.Data;

namespace ELMETOR.Core.Data.Local.Csv.Seralization
{
    /// <summary>
    /// Writes a delimited file that CsvFormatParser reads back: a header of "Name(Edm.Type)" cells,
    /// the key's cell "Name(Edm.Type@primaryKey)", then one line per entity. In comma files a value
    /// holding a comma is put in quotes.
    /// </summary>
    public class CsvFormatSerializer : ISerializer
    {
        private readonly CsvSeparator separator;
        private readonly SerializationUtils utils = new SerializationUtils();

        public CsvFormatSerializer(DataFormat format)
        {
            separator = CsvType.Parse(format.Value).Separator;
        }

        public void Serialize(EntityValue[] entities, string entityTypeName, string filename)
        {
            Serialize(entities, entityTypeName, filename, SerializationOptions.None);
        }

        /// <summary>
        /// The header comes from the first entity's attributes, so an empty array throws.
        /// </summary>
        public void Serialize(EntityValue[] entities, string entityTypeName, string filename, SerializationOptions options)
        {
            using (var writer = new StreamWriter(new FileStream(filename, FileMode.Create)))
            {
                writer.WriteLine(string.Join(separator.Value, entities[0].AttributeInfos.Select(ToHeaderCell)));
                foreach (var entity in entities)
                {
                    writer.WriteLine(string.Join(separator.Value, entity.AttributeValues.Select(v => ToCell(utils.GetValue(v, options)))));
                }
            }
        }

        private static string ToHeaderCell(AttributeInfo info)
        {
            // "long" is how CsvAttributeInfoParser names Edm.Int64; other types keep their name with
            // a capital first letter, so "dateTime" from an XML schema becomes "DateTime".
            var type = info.Datatype.ToLower() == "long" ? "Int64" : char.ToUpper(info.Datatype[0]) + info.Datatype.Substring(1);
            return string.Format("{0}(Edm.{1}{2})", info.Name, type, info.IsPrimaryKey ? "@primaryKey" : string.Empty);
        }

        private string ToCell(string value)
        {
            return separator == CsvSeparator.Comma && value.Contains(",") ? "\"" + value + "\"" : value;
        }
    }
}
