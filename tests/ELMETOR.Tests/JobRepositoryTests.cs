/*
 * Saves one geocode job and one upload job through a JobRepository and checks that every stored
 * field reads back. It also checks that lookups are keyed by both id and job type, and that
 * cleaning one job leaves the other. Each test runs with the process current directory switched to
 * an empty temp folder, so any relative path resolves there.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ELMETOR.Core.Data.Local;
using ELMETOR.Core.Data.Local.Jobs;
using ELMETOR.Core.Infrastructure.Logging;
using ELMETOR.Core.Model.Services.Geocoding;
using ELMETOR.Core.Model.Services.Jobs;
using Xunit;

namespace ELMETOR.Tests
{
    public class JobRepositoryTests : IDisposable
    {
        /// <summary>
        /// Restored in Dispose before the temp folder is deleted, so later tests do not run from a
        /// removed directory.
        /// </summary>
        private readonly string previousFolder = Directory.GetCurrentDirectory();
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public JobRepositoryTests()
        {
            Directory.CreateDirectory(folder);
            Directory.SetCurrentDirectory(folder);
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(previousFolder);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void JobFilesReadBackEveryStoredField()
        {
            var logger = new Logger("Test", new TraceSource("Test"));
            // Each job type has its own serializer, and both are passed to one repository.
            var repository = new JobRepository(new GeocodeJobSerializer(logger), new UploadJobSerializer(logger));
            var submitted = new DateTime(2026, 1, 2, 3, 4, 5);
            repository.Save(new GeocodeJob { Id = "g1", Link = "http://x/g1", SubmissionDate = submitted, Description = "d", OriginalFilename = "in.csv", OriginalFormat = DataFormat.Pipe, Mode = GeocodingMode.Reverse, Command = "/geocode=in.csv /mode=reverse" });
            repository.Save(new UploadJob { Id = "u1", Link = "http://x/u1", SubmissionDate = submitted, DataSourceName = "ds", RecordsNumber = 3, Command = "/upload=in.csv" });

            Assert.True(repository.Exists("g1", GeocodeJob.TypeName));
            // The same id stored under the other job type must not be found.
            Assert.False(repository.Exists("g1", UploadJob.TypeName));
            var geocode = repository.Get<GeocodeJob>("g1");
            // Comparing object arrays checks every field in one assertion and shows all mismatches
            // together.
            Assert.Equal(new object[] { "g1", "http://x/g1", submitted, "d", "in.csv", DataFormat.Pipe, GeocodingMode.Reverse, "/geocode=in.csv /mode=reverse" },
                new object[] { geocode.Id, geocode.Link, geocode.SubmissionDate, geocode.Description, geocode.OriginalFilename, geocode.OriginalFormat, geocode.Mode, geocode.Command });
            var upload = repository.GetAllUploadJobs().Single();
            Assert.Equal(new object[] { "u1", "http://x/u1", submitted, "ds", 3, "/upload=in.csv" },
                new object[] { upload.Id, upload.Link, upload.SubmissionDate, upload.DataSourceName, upload.RecordsNumber, upload.Command });
            Assert.Equal("g1", repository.GetAllGeocodeJobs().Single().Id);

            // Cleaning g1 must leave the upload job in place.
            repository.CleanUp("g1");
            Assert.Empty(repository.GetAllGeocodeJobs());
            Assert.Single(repository.GetAllUploadJobs());
        }
    }
}
