/*
 * Geocode job record that adds a description, a link, the original file name and format, and a
 * geocoding mode to the base job fields.
 */
using System;
using System.Text;
using ELMETOR.Core.Data.Local;
using ELMETOR.Core.Model.Services.Geocoding;
using ELMETOR.Core.Model.Services.Jobs.Core;

namespace ELMETOR.Core.Model.Services.Jobs
{
    public class GeocodeJob : Job
    {
        /// <summary>
        /// JobService passes this name to JobRepository.Exists when resolving an id to a geocode
        /// job.
        /// </summary>
        public static string TypeName = "Geocode";
        public override string JobTypeName
        {
            get { return TypeName; }
        }

        public string Description { get; set; }

        public string Link { get; set; }

        public string OriginalFilename { get; set; }

        public DataFormat OriginalFormat { get; set; }

        public GeocodingMode Mode { get; set; }

        /// <summary>
        /// Appends mode, record count and command after the base lines; the command ends the text
        /// with no trailing newline.
        /// </summary>
        public override string ToString()
        {
            string baseData = base.ToString();

            StringBuilder message = new StringBuilder();
            message.Append("Geocode Mode: ").Append(Mode).Append(Environment.NewLine)
                .Append("Geocode Records: ").Append(RecordsNumber).Append(Environment.NewLine)
                .Append("Command: ").Append(Command);


            return baseData + message;
        }
    }
}
