/*
 * Reads a delimited text file into an ElmetorData. The first line is taken as the header, and
 * every later line becomes one entity. The separator comes from the DataFormat's Value through
 * CsvType.Parse. Each header cell is turned into an attribute info by CsvAttributeInfoParser, and
 * each data line is handed to CsvEntityParser together with those infos.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ELMETOR.Core.Model.Data;

namespace ELMETOR.Core.Data.Local.Csv.Parsing
{
  public class CsvFormatParser : IParser
  {
    private readonly CsvAttributeInfoParser attributeParser;
    private readonly CsvEntityParser entityParser;
    private readonly DataFormat dataFormat;

    public CsvFormatParser(DataFormat dataFormat)
    {
      this.dataFormat = dataFormat;
      attributeParser = new CsvAttributeInfoParser();
      entityParser = new CsvEntityParser();
    }

    public ElmetorData Parse(string filename)
    {
      using (var reader = new StreamReader(new FileStream(filename, FileMode.Open, FileAccess.Read)))
      {
        var entities = new List<EntityValue>();

        var firstLine = reader.ReadLine();
        // An empty file skips parsing and yields an ElmetorData with zero entities.
        if (firstLine != null)
        {
          var separator = CsvType.Parse(dataFormat.Value).Separator;

          var attributes = firstLine.Split(new[] { separator.Value }, System.StringSplitOptions.None);
          var attributeInfos = attributes.Select(attributeParser.FromCsv).ToArray();

          // Lines are not filtered, so a blank line inside the file is still passed to the entity
          // parser.
          while (!reader.EndOfStream)
          {
            entities.Add(entityParser.FromCsv(attributeInfos, reader.ReadLine(), separator));
          }
        }
        // The entity type name is always "ElmetorEntity" for parsed files.
        return new ElmetorData(entities.ToArray(), filename, dataFormat, "ElmetorEntity");
      }
    }
  }
}
