/*
 * Checks core rules in process, without running the program. These cover how geocoding results
 * merge into ElmetorData, which rows each mode selects, and how a repeated geo request file is
 * replaced. They also cover how geocode and upload job status XML is parsed, and which entities
 * fail upload validation. Job is a status reply with four holes: an optional Link, the status, the
 * completed date, and extra elements inside DataflowJob.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ELMETOR.Core.Data.Local;
using ELMETOR.Core.Data.Remote.Geocoding.Parsing;
using ELMETOR.Core.Data.Remote.Geocoding.Serialization;
using ELMETOR.Core.Data.Remote.Upload;
using ELMETOR.Core.Data.TemporaryFiles;
using ELMETOR.Core.Model.Data;
using ELMETOR.Core.Model.Services.Geocoding;
using ELMETOR.Core.Model.Services.Jobs.Core;
using ELMETOR.Core.Model.Validation;
using Xunit;

namespace ELMETOR.Tests
{
    public class RemoteRulesTests
    {
        private const string Job =
            "<Response xmlns=\"http://schemas.microsoft.com/search/local/ws/rest/v1\"><ResourceSets><ResourceSet><Resources><DataflowJob>" +
            "<Id>j1</Id>{0}<Status>{1}</Status><ErrorMessage>bad file</ErrorMessage><CompletedDate>{2}</CompletedDate>{3}" +
            "</DataflowJob></Resources></ResourceSet></ResourceSets></Response>";

        /// <summary>
        /// Builds an entity with four attributes in a fixed order, with Id as primary key; tests
        /// join the values in that order to compare whole rows.
        /// </summary>
        private static EntityValue Entity(string key, string address, string latitude, string longitude)
        {
            return new EntityValue(new[]
            {
                new AttributeValue(new AttributeInfo("Id", "long", true), key),
                new AttributeValue(new AttributeInfo("AddressLine", "String", false), address),
                new AttributeValue(new AttributeInfo("Latitude", "Double", false), latitude),
                new AttributeValue(new AttributeInfo("Longitude", "Double", false), longitude)
            });
        }

        private static ElmetorData Data(params EntityValue[] entities)
        {
            return new ElmetorData(entities, "in.csv", DataFormat.Comma, "ElmetorEntity");
        }

        [Fact]
        public void MergingMatchesByKeyAndCopiesOnlyItsModesFields()
        {
            var data = Data(Entity("1", "a", "", ""), Entity("2", "b", "", ""));
            // Key 2 takes only the coordinates and keeps its own address; key 9 is missing from
            // the data and is ignored; key 1 stays blank.
            data.UpdateGeocoding(new[] { Entity("2", "other", "1.5", "2.5"), Entity("9", "x", "3", "4") });
            Assert.Equal(new[] { "1,a,,", "2,b,1.5,2.5" }, data.Entities.Select(e => string.Join(",", e.AttributeValues.Select(v => v.Value))));

            // Reverse merging copies only the address, so key 1 keeps empty coordinates even
            // though the result carries 7 and 8.
            data.UpdateReverseGeocoding(new[] { Entity("1", "1 Main St", "7", "8") });
            Assert.Equal("1,1 Main St,,", string.Join(",", data.Entities[0].AttributeValues.Select(v => v.Value)));
        }

        [Fact]
        public void EmptyModeSelectsOnlyRowsWithoutCoordinates()
        {
            var data = Data(Entity("1", "a", "1", "2"), Entity("2", "b", "", "2"));
            // Row 2 has a longitude but no latitude, and one missing coordinate is enough to
            // select it.
            Assert.Equal("2", data.GetNotReadyEntities(GeocodingMode.Empty).Single().PrimaryKeyValue);
            // GetNotReadyEntities returns nothing for All here, yet GeocodingNeeded reports true
            // for All even when every row has coordinates.
            Assert.Empty(data.GetNotReadyEntities(GeocodingMode.All));
            Assert.False(Data(Entity("1", "a", "1", "2")).GeocodingNeeded(GeocodingMode.Empty));
            Assert.True(Data(Entity("1", "a", "1", "2")).GeocodingNeeded(GeocodingMode.All));
        }

        [Fact]
        public void ShorterGeocodeRequestInTheSameSecondReplacesTheWholeFile()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString("N"))).FullName;
            var serializer = new GeoSerializer(new FilenameProvider(folder));
            serializer.SerializeToGeoRequest(new[] { Entity("1", "1 Main St", "", ""), Entity("2", "12 Harbour Rd", "", "") });
            // The second request, written right after the first, must hold only its own entity, so
            // nothing from the longer first file survives.
            var request = serializer.SerializeToGeoRequest(new[] { Entity("3", "a", "", "") });
            Assert.Equal("3", XDocument.Load(request).Root.Elements().Single().Attribute("Id").Value);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void GeocodeJobSucceedsOnlyWithASucceededLinkAndKeepsTheAbortReply()
        {
            var parser = new GeoResponseParser();
            // A succeeded link with status Completed makes data available, and the completed date
            // is parsed.
            var done = parser.ParseJobStatusResponse("j1", string.Format(Job, "<Link name=\"succeeded\">s</Link>", "Completed", "2026-01-02T03:04:05", ""));
            Assert.True(done.DataAvailable);
            Assert.Equal(new System.DateTime(2026, 1, 2, 3, 4, 5), done.CompletedDate);

            // A failed link gives Failure, and an empty CompletedDate yields null.
            var failed = parser.ParseJobStatusResponse("j1", string.Format(Job, "<Link name=\"failed\">f</Link>", "Completed", "", ""));
            Assert.Equal(JobComplitionStatus.Failure, failed.EndResult.ComplitionStatus);
            Assert.Null(failed.CompletedDate);

            var aborted = parser.ParseJobStatusResponse("j1", string.Format(Job, "", "Aborted", "", ""));
            Assert.Contains("bad file", aborted.AbortReason);
        }

        [Fact]
        public void UploadJobFailsWithFailedEntitiesOrAbort()
        {
            var parser = new UploadResponseParser();
            // Upload jobs are decided by FailedEntityCount: zero makes data available, two does
            // not.
            Assert.True(parser.ParseGetStatusResponse("j1", string.Format(Job, "", "Completed", "", "<FailedEntityCount>0</FailedEntityCount>")).DataAvailable);
            Assert.False(parser.ParseGetStatusResponse("j1", string.Format(Job, "", "Completed", "", "<FailedEntityCount>2</FailedEntityCount>")).DataAvailable);
            var aborted = parser.ParseGetStatusResponse("j1", string.Format(Job, "", "Aborted", "", ""));
            // AbortReason puts the status and the error message on separate lines; stripping
            // carriage returns makes the check hold with either line ending.
            Assert.Equal(new object[] { JobStatus.Aborted, "Aborted\nbad file" }, new object[] { aborted.Status, aborted.AbortReason.Replace("\r", "") });
        }

        [Fact]
        public void UploadValidationNamesEveryEntityWithoutCoordinateColumns()
        {
            var noCoordinates = new EntityValue(new[] { new AttributeValue(new AttributeInfo("Id", "long", true), "7") });
            var result = Data(Entity("1", "a", "", ""), noCoordinates).Validate();
            Assert.Equal(ValidationStatus.Failure, result.Status);
            // Only entity 7 is named, because entity 1 has the coordinate columns, and empty
            // values in them still pass.
            Assert.Equal("Entity 7 does not have obligatry columns: Latitude, Longitude.", result.Description);
            Assert.Equal(ValidationStatus.Success, Data(Entity("1", "a", "", "")).Validate().Status);
        }
    }
}
