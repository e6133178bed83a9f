/*
 * Upload job record that adds a data source name and a link to the base job fields.
 */
using System;
using System.Text;
using ELMETOR.Core.Model.Services.Jobs.Core;

namespace ELMETOR.Core.Model.Services.Jobs
{
    public class UploadJob : Job
    {
        /// <summary>
        /// Always "Upload"; JobService uses it to look up upload jobs in the repository.
        /// </summary>
        public static string TypeName { get { return "Upload"; } }

        public override string JobTypeName
        {
            get { return TypeName; }
        }

        public string DataSourceName { get; set; }

        public string Link { get; set; }

        /// <summary>
        /// Appends data source, record count and command lines after the base lines.
        /// </summary>
        public override string ToString()
        {
            string baseData = base.ToString();

            StringBuilder message = new StringBuilder();
            message.Append("Data Source Name: " + DataSourceName).Append(Environment.NewLine)
                .Append("Upload Records: ").Append(RecordsNumber).Append(Environment.NewLine)
                .Append("Command: ").Append(Command);


            return baseData + message;
        }
    }
}
