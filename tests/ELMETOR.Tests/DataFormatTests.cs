/*
 * Unit tests of the local data formats. Each test works in a fresh folder under the system temp
 * path, and that folder is deleted with all its contents when xUnit disposes the test class
 * instance. The tests cover recognizing a format from content, parsing header cells and splitting
 * quoted comma values. They also cover round trips: comma data back to an identical comma file,
 * and comma data to XML and back with the same columns, values and key.
 */
using System;
using System.IO;
using System.Linq;
using ELMETOR.Core.Data.Local;
using ELMETOR.Core.Data.Local.Csv.Parsing;
using ELMETOR.Core.Data.Local.Csv.Seralization;
using ELMETOR.Core.Data.Local.Xml.Parsing;
using ELMETOR.Core.Data.Local.Xml.Seralization;
using ELMETOR.Core.Model.Data;
using Xunit;

namespace ELMETOR.Tests
{
    public class DataFormatTests : IDisposable
    {
        /// <summary>
        /// A GUID in "N" form is 32 hex digits with no dashes, so each test instance gets its own
        /// folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public DataFormatTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private string Write(string name, string content)
        {
            var path = Path.Combine(folder, name);
            File.WriteAllText(path, content);
            return path;
        }

        /// <summary>
        /// Each case uses a .tmp name, so only the content decides. Leading spaces before '&lt;'
        /// still mean XML, and only the header line counts: a tab or pipe header wins even when
        /// data lines hold commas, and a comma header stays comma when a data line holds a pipe.
        /// </summary>
        [Theory]
        [InlineData("  <?xml version=\"1.0\"?><EntityData/>", "xml")]
        [InlineData("Id(Edm.Int64@k)\tName(Edm.String)\n1\ta,b|c", "tab")]
        [InlineData("Id(Edm.Int64@k)|Name(Edm.String)\n1|a,b", "pipe")]
        [InlineData("Id(Edm.Int64@k),Name(Edm.String)\n1|a", "csv")]
        public void FormatIsRecognizedFromTheHeaderWhateverTheExtension(string content, string format)
        {
            // Assert.Same requires DataFormat.Parse and Recognize to return the very same
            // instance, not merely equal ones.
            Assert.Same(DataFormat.Parse(format), new DataFormatRecognizer().Recognize(Write("upload_1.tmp", content)));
        }

        [Fact]
        public void HeaderCellsGiveNameTypeAndKey()
        {
            var parser = new CsvAttributeInfoParser();
            var key = parser.FromCsv("Id(Edm.Int64@primaryKey)");
            var name = parser.FromCsv("Name(Edm.String)");
            // The Int64 type is reported as "long", String keeps its case, and a cell without
            // parentheses throws IndexOutOfRangeException.
            Assert.Equal(new object[] { "Id", "long", true }, new object[] { key.Name, key.Datatype, key.IsPrimaryKey });
            Assert.Equal(new object[] { "Name", "String", false }, new object[] { name.Name, name.Datatype, name.IsPrimaryKey });
            Assert.Throws<IndexOutOfRangeException>(() => parser.FromCsv("Name"));
        }

        [Fact]
        public void QuotedCommasStayInOneValueOnlyInCommaFiles()
        {
            var infos = new[] { new AttributeInfo("Id", "long", true), new AttributeInfo("Name", "String", false), new AttributeInfo("City", "String", false) };
            // In a comma file the quotes group "A, B" and are removed, while in a pipe file the
            // same quotes stay part of the value.
            var comma = new CsvEntityParser().FromCsv(infos, "1,\"A, B\",C", CsvSeparator.Comma);
            Assert.Equal(new[] { "1", "A, B", "C" }, comma.AttributeValues.Select(v => v.Value));
            var pipe = new CsvEntityParser().FromCsv(infos, "1|\"A, B\"|C", CsvSeparator.Pipe);
            Assert.Equal("\"A, B\"", pipe.AttributeValues[1].Value);
        }

        [Fact]
        public void DelimitedAndXmlFilesReadBackWhatWasWritten()
        {
            var source = Write("in.csv", ConsoleProgramTests.CommaFile);
            var data = new CsvFormatParser(DataFormat.Comma).Parse(source);

            var csv = Path.Combine(folder, "out.csv");
            new CsvFormatSerializer(DataFormat.Comma).Serialize(data.Entities, data.EntityTypeName, csv);
            // Writing the parsed data back must give the source text exactly, including the quotes
            // around "Shop, One".
            Assert.Equal(ConsoleProgramTests.CommaFile, File.ReadAllText(csv));

            var xml = Path.Combine(folder, "out.xml");
            // The XML file is written under a new type name, Store, which the parser must then
            // read back from the schema.
            new XmlFormatSerializer().Serialize(data.Entities, "Store", xml);
            var back = new XmlFormatParser().Parse(xml);
            Assert.Equal("Store", back.EntityTypeName);
            Assert.Equal(Flatten(data.Entities), Flatten(back.Entities));
            // A PrimaryKeyValue of "1" shows that the key flag survived the XML schema's xs:key.
            Assert.Equal("1", back.Entities[0].PrimaryKeyValue);
        }

        private static string[] Flatten(EntityValue[] entities)
        {
            // Datatype is lower-cased, so a type spelled "String" on one side and "string" on the
            // other still compares equal, while name, key flag and value must match exactly.
            return entities.SelectMany(e => e.AttributeValues)
                .Select(v => v.AttributeInfo.Name + "(" + v.AttributeInfo.Datatype.ToLower() + v.AttributeInfo.IsPrimaryKey + ")=" + v.Value)
                .ToArray();
        }
    }
}
