/*
 * Stores an UploadJob as six text lines and reads them back in the same fixed order, so Serialize
 * and Deserialize must be changed together.
 */
using System;
using System.Globalization;
using System.IO;
using ELMETOR.Core.Infrastructure.Logging;
using ELMETOR.Core.Model.Services.Jobs;

namespace ELMETOR.Core.Data.Local.Jobs
{
    public class UploadJobSerializer
    {
        private readonly Logger logger;

        public UploadJobSerializer(Logger logger)
        {
            this.logger = logger;
        }

        public void Serialize(UploadJob job, string filename)
        {
            logger.Log("Saving job information to file: " + filename);

            using (var writer = new StreamWriter(filename))
            {
                writer.WriteLine(job.Id);
                // Invariant culture lets the date read back whatever the machine's culture is.
                writer.WriteLine(job.SubmissionDate.ToString(CultureInfo.InvariantCulture));
                writer.WriteLine(job.DataSourceName);
                // Written as plain digits for int.Parse to read back; a missing or non-numeric
                // line throws when loading.
                writer.WriteLine(job.RecordsNumber);
                writer.WriteLine(job.Command);
                writer.WriteLine(job.Link);
            }
        }

        public UploadJob Deserialize(string filename)
        {
            using (var reader = new StreamReader(filename))
            {
                // Initializers run in written order, so each ReadLine matches the line written at
                // the same position.
                return new UploadJob()
                           {
                               Id = reader.ReadLine(),
                               SubmissionDate = DateTime.Parse(reader.ReadLine(), CultureInfo.InvariantCulture),
                               DataSourceName = reader.ReadLine(),
                               RecordsNumber = int.Parse(reader.ReadLine()),
                               Command = reader.ReadLine(),
                               Link = reader.ReadLine()
                           };
            }
        }
    }
}
