/*
 * Saves a GeocodeJob to a plain text file, one field per line, and reads it back in the same
 * order. Serialize and Deserialize share that fixed order, so a field added, removed or moved in
 * one must change in the other.
 */
using System;
using System.Globalization;
using System.IO;
using ELMETOR.Core.Infrastructure.Logging;
using ELMETOR.Core.Model.Services.Geocoding;
using ELMETOR.Core.Model.Services.Jobs;

namespace ELMETOR.Core.Data.Local.Jobs
{
    public class GeocodeJobSerializer
    {
        private readonly Logger logger;

        public GeocodeJobSerializer(Logger logger)
        {
            this.logger = logger;
        }

        public void Serialize(GeocodeJob job, string filename)
        {
            logger.Log("Saving job information to file: " + filename);

            using (StreamWriter writer = new StreamWriter(filename))
            {
                // Values must not contain line breaks, or every later field shifts by a line.
                // RecordsNumber is not written, so a loaded job has 0 there.
                writer.WriteLine(job.Id);
                writer.WriteLine(job.Link);
                // Invariant culture on both sides lets a date written under one machine's culture
                // parse on another.
                writer.WriteLine(job.SubmissionDate.ToString(CultureInfo.InvariantCulture));
                writer.WriteLine(job.Description);
                writer.WriteLine(job.OriginalFilename);
                writer.WriteLine(job.OriginalFormat.Value);
                // The mode is stored by name, such as Reverse, and not by its number.
                writer.WriteLine(Enum.GetName(typeof(GeocodingMode), job.Mode));
                writer.WriteLine(job.Command);
            }
        }

        public GeocodeJob Deserialize(string jobFilename)
        {
            using (StreamReader reader = new StreamReader(jobFilename))
            {
                // Object initializers run in written order, so each ReadLine lines up with the
                // field written at the same position.
                return new GeocodeJob()
                {
                    Id = reader.ReadLine(),
                    Link = reader.ReadLine(),
                    SubmissionDate = DateTime.Parse(reader.ReadLine(), CultureInfo.InvariantCulture),
                    Description = reader.ReadLine(),
                    OriginalFilename = reader.ReadLine(),
                    OriginalFormat = DataFormat.Parse(reader.ReadLine()),
                    Mode = (GeocodingMode)Enum.Parse(typeof(GeocodingMode), reader.ReadLine()),
                    Command = reader.ReadLine()
                };
            }
        }
    }
}
