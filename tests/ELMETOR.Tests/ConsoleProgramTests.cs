/*
 * Runs the console program end to end through ElmetorProgram, which each test disposes when it
 * ends. The tests cover the usage and help text, conversion of comma, pipe and tab files to XML,
 * converting the program's own XML again, error lines for bad input, and the temp folder setting.
 */
using System.IO;
using Xunit;

namespace ELMETOR.Tests
{
    public class ConsoleProgramTests
    {
        /// <summary>
        /// A sample shared with DataFormatTests: the key is Int64, the first row quotes a comma and
        /// leaves both coordinates empty, and the second row holds an ampersand that XML must
        /// escape.
        /// </summary>
        internal const string CommaFile =
            "Id(Edm.Int64@primaryKey),Name(Edm.String),Locality(Edm.String),Latitude(Edm.Double),Longitude(Edm.Double)\n" +
            "1,\"Shop, One\",Springfield,,\n" +
            "2,Two & Co,Shelbyville,47.6,-122.3\n";

        [Fact]
        public void NoArgumentsPrintsUsageAndHelpPrintsHelp()
        {
            using (var program = new ElmetorProgram())
            {
                Assert.StartsWith("Usage: ELMETOR.exe [options]", program.Run());
                Assert.Contains("/toXML=<file> - convert source file to XML file", program.Run("/help"));
            }
        }

        [Fact]
        public void ToXmlConvertsEveryFormatAndReadsItsOwnXmlBack()
        {
            using (var program = new ElmetorProgram())
            {
                program.Write("comma.csv", CommaFile);
                // The pipe and tab copies first drop the quoted comma, since only comma files
                // group values by quotes, and then replacing every comma turns the separators into
                // pipes or tabs.
                program.Write("pipe.txt", CommaFile.Replace("\"Shop, One\"", "Shop One").Replace(',', '|'));
                program.Write("tab.txt", CommaFile.Replace("\"Shop, One\"", "Shop One").Replace(',', '\t'));
                program.Run("/toXML=comma.csv");
                program.Run("/toXML=pipe.txt");
                program.Run("/toXML=tab.txt");

                var xml = program.Read("comma.xml");
                // Edm.Int64 in the header becomes xs:long in the schema, and the primary key
                // column becomes the xs:field of the key.
                Assert.Contains("<xs:element name=\"Id\" type=\"xs:long\" minOccurs=\"0\" />", xml);
                Assert.Contains("<xs:field xpath=\"Id\" />", xml);
                Assert.Contains("<Name>Shop, One</Name>", xml);
                Assert.Contains("<Name>Two &amp; Co</Name>", xml);
                Assert.Contains("<Longitude>-122.3</Longitude>", xml);
                // Apart from the unquoted name, all three formats must give identical XML.
                Assert.Equal(xml.Replace("Shop, One", "Shop One"), program.Read("pipe.xml"));
                Assert.Equal(program.Read("pipe.xml"), program.Read("tab.xml"));

                // Moving the output into a subfolder checks that an .xml file is read by its
                // content and that converting it again reproduces the first output exactly.
                Directory.CreateDirectory(program.InWork("again"));
                File.Move(program.InWork("comma.xml"), program.InWork("again/source.xml"));
                program.Run("/toXML=again/source.xml");
                Assert.Equal(xml, program.Read("source.xml"));
            }
        }

        [Fact]
        public void BadInputGivesErrorLines()
        {
            using (var program = new ElmetorProgram())
            {
                Assert.Contains("Could not find file", program.Run("/toXML=missing.csv"));
                Assert.Contains("Error: Invalid parameter value: help", program.Run("help"));
            }
        }

        [Fact]
        public void TempFolderIsCreatedAndDeletedOnExitWhenConfigured()
        {
            using (var program = new ElmetorProgram())
            {
                program.Run("/help");
                // With deleteTempFilesOnExit set to true the temp folder is gone after the run,
                // and switching it to false leaves the folder behind.
                Assert.False(Directory.Exists(program.InWork("temp")));
                program.EditConfig("deleteTempFilesOnExit=\"true\"", "deleteTempFilesOnExit=\"false\"");
                program.Run("/help");
                Assert.True(Directory.Exists(program.InWork("temp")));
            }
        }
    }
}
