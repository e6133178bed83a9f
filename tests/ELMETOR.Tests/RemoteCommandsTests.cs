/*
 * Drives the console program end to end against a SpatialStandIn, with one fresh program copy per
 * test and shops.csv written to its work folder. Shops has three rows: one without coordinates
 * that geocoding places, one that already has coordinates, and one that cannot be placed. This
 * makes results and warnings predictable. Tests run commands in sequence and assert on the printed
 * text and on files, including job files saved under work/jobs.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace ELMETOR.Tests
{
    public class RemoteCommandsTests : IDisposable
    {
        /// <summary>
        /// The header gives each column's type in parentheses and marks Id as the primary key; row
        /// 1's quoted name holds a comma, which exercises CSV quoting.
        /// </summary>
        internal const string Shops =
            "Id(Edm.Int64@primaryKey),Name(Edm.String),AddressLine(Edm.String),Locality(Edm.String),Latitude(Edm.Double),Longitude(Edm.Double)\n" +
            "1,\"Shop, One\",1 Main St,Springfield,,\n" +
            "2,Two,12 Harbour Rd,Shelbyville,47.6,-122.3\n" +
            "3,Lost,9 Nope Ln,Atlantis,,\n";

        private readonly ElmetorProgram program = new ElmetorProgram();
        private readonly SpatialStandIn standIn;

        public RemoteCommandsTests()
        {
            standIn = new SpatialStandIn(program);
            program.Write("shops.csv", Shops);
        }

        public void Dispose()
        {
            standIn.Dispose();
            program.Dispose();
        }

        /// <summary>
        /// Job file names have the form &lt;id&gt;.&lt;type&gt;.job, so the id is the text before
        /// the first dot.
        /// </summary>
        private string[] JobIds(string type) =>
            Directory.GetFiles(program.InWork("jobs"), "*." + type + ".job").Select(f => Path.GetFileName(f).Split('.')[0]).ToArray();

        [Fact]
        public void UploadInEveryFormShowsInList()
        {
            // /toXML writes shops.xml beside shops.csv, and the later XML upload reads that file.
            program.Run("/toXML=shops.csv");
            program.Run("/upload=shops.csv", "/name=Comma", "/entity=Store");
            program.Run("/upload=shops.xml", "/name=Xml", "/entity=Store");
            program.Run("/upload=shops.csv", "/name=Pipe", "/entity=Store", "/toPipe");
            program.Run("/upload=shops.csv", "/name=Tab", "/entity=Store", "/toTab", "/queryKey=abc");
            // The expected list is in alphabetical order, not in upload order.
            Assert.EndsWith("Available datasources: \nComma\nPipe\nTab\nXml\n", program.Run("/list"));
        }

        [Fact]
        public void UploadRefusesPipeForXmlAndDataWithoutCoordinates()
        {
            program.Run("/toXML=shops.csv");
            Assert.Contains("/toPipe and /toTab are not allowed for XML files.", program.Run("/upload=shops.xml", "/name=A", "/entity=Store", "/toPipe"));
            program.Write("plain.csv", "Id(Edm.Int64@primaryKey),Name(Edm.String)\n1,a\n");
            Assert.Contains("Upload data validation error: Entity 1 does not have obligatry columns", program.Run("/upload=plain.csv", "/name=B", "/entity=Store"));
        }

        [Fact]
        public void ListDetailsSchemaAndDelete()
        {
            program.Run("/upload=shops.csv", "/name=Shops", "/entity=Store");
            var details = program.Run("/list", "/datasource=Shops");
            // The backreference \1 requires the query URL to contain the same AccessId printed on
            // the line before.
            Assert.Matches(@"Name: Shops\nEntity type name: Store\nAccessId: (\w+)\nQuery URL: http://127.0.0.1:\d+/REST/v1/data/\1/Shops/Store\nLast update: \d{4}-", details);
            Assert.Contains("No data source exists with name: Other", program.Run("/list", "/datasource=Other"));

            program.Run("/schema=Shops");
            Assert.Contains("<xs:element name=\"Latitude\" type=\"xs:double\" />", program.Read("Shops.xsd"));

            Assert.Contains("Accepted", program.Run("/delete=Shops"));
            Assert.EndsWith("Available datasources: \n", program.Run("/list"));
        }

        [Fact]
        public void GeocodeMergesCoordinatesAndWarnsOfUnplacedRows()
        {
            var output = program.Run("/geocode=shops.csv", "/mode=all", "/outfile=out.csv");
            // With mode all, every row is sent: rows 1 and 2 both take the returned coordinates,
            // replacing row 2's own, and row 3's id is printed under the warning.
            Assert.Contains("Geocoding has not been successful for all entities.\n3", output);
            Assert.Equal(Shops.Replace("Springfield,,", "Springfield,39.80172,-89.64371").Replace("47.6,-122.3", "39.40636,-88.79007"), program.Read("out.csv"));

            program.Run("/toXML=shops.csv");
            // Mode empty sends only rows that lack coordinates, so row 2 keeps 47.6; /upload with
            // /name then uploads the merged result as data source Merged.
            program.Run("/geocode=shops.xml", "/mode=empty", "/outfile=out.xml", "/upload", "/name=Merged", "/entity=Store");
            var xml = program.Read("out.xml");
            Assert.Contains("<Latitude>39.80172</Latitude>", xml);
            Assert.Contains("<Latitude>47.6</Latitude>", xml);
            Assert.Contains("Merged", program.Run("/list"));
        }

        [Fact]
        public void ReverseGeocodeFillsAddressesFromTheNearestPlace()
        {
            program.Write("points.csv", "Id(Edm.Int64@primaryKey),AddressLine(Edm.String),Locality(Edm.String),Latitude(Edm.Double),Longitude(Edm.Double)\n1,,,52.6,-0.7\n");
            program.Run("/geocode=points.csv", "/mode=reverse", "/outfile=out.csv");
            // Reverse mode fills AddressLine and Locality and leaves the given coordinates
            // unchanged.
            Assert.EndsWith("1,3 Station Rd,Oakham,52.6,-0.7\n", program.Read("out.csv"));
        }

        [Fact]
        public void GeocodeArgumentErrors()
        {
            Assert.Contains("/outfile parameter is obligatory for /geocode command", program.Run("/geocode=shops.csv", "/mode=all"));
            Assert.Contains("Unsupported mode type: near", program.Run("/geocode=shops.csv", "/mode=near", "/outfile=o.csv"));
        }

        [Fact]
        public void SavedJobsAreCheckedWaitedForAndCleaned()
        {
            program.Run("/upload=shops.csv", "/name=Shops", "/entity=Store");
            // The pause separates the two jobs' submission times by a second; /checkjobs must list
            // the earlier upload job first.
            System.Threading.Thread.Sleep(1000);
            program.Run("/geocode=shops.csv", "/mode=all", "/outfile=out.csv");
            var geocodeId = JobIds("Geocode").Single();
            var uploadId = JobIds("Upload").Single();

            Assert.Contains("Job ID: " + geocodeId + "\n", program.Run("/checkjob=" + geocodeId));
            Assert.Contains("No such job nope", program.Run("/checkjob=nope"));
            Assert.Matches("^Upload Job " + uploadId + ": Success.*\nGeocode Job " + geocodeId + ": Success", program.Run("/checkjobs"));

            // Deleting out.csv shows that /waitjob on a geocode job writes the results file again.
            File.Delete(program.InWork("out.csv"));
            program.Run("/waitjob=" + geocodeId);
            Assert.Contains("39.80172", program.Read("out.csv"));
            Assert.Contains("Data Source Name: Shops", program.Run("/waitjob=" + uploadId));
            Assert.Contains("No job with such id exists nope.", program.Run("/waitjob=nope"));

            var cleaned = program.Run("/cleanjobs");
            Assert.Contains("Job " + geocodeId + " cleaned.", cleaned);
            Assert.Contains("Job " + uploadId + " cleaned.", cleaned);
            // Once every job is cleaned, /checkjobs prints nothing at all.
            Assert.Equal(string.Empty, program.Run("/checkjobs"));
        }

        [Fact]
        public void JobFileWithMergeWritesResultsIntoTheOriginalFile()
        {
            program.Run("/geocode=shops.csv", "/mode=all", "/outfile=out.csv");
            // With /merge, the job's results go into the input file, so shops.csv ends up equal to
            // the out.csv from the first run.
            program.Run("/job=jobs/" + JobIds("Geocode").Single() + ".Geocode.job", "/merge");
            Assert.Equal(program.Read("out.csv"), program.Read("shops.csv"));
        }

        [Fact]
        public void JobFileWithoutMergePrintsItsStatusOnly()
        {
            program.Run("/geocode=shops.csv", "/mode=all", "/outfile=out.csv");
            var id = JobIds("Geocode").Single();
            // Without /merge, only the status is printed and shops.csv stays as written; a missing
            // job file prints the file-not-found message.
            Assert.Contains("Geocode Job " + id + ": Completed Success", program.Run("/job=jobs/" + id + ".Geocode.job"));
            Assert.Equal(Shops, program.Read("shops.csv"));
            Assert.Contains("Could not find file", program.Run("/job=missing.job"));
        }
    }
}
