/*
 * Base for stored jobs, holding the id, submission date, record count and command shared by
 * geocode and upload jobs.
 */
using System;
using System.Text;

namespace ELMETOR.Core.Model.Services.Jobs.Core
{
    public abstract class Job
    {
        public abstract string JobTypeName { get; }
        public string Id { get; set; }

        public DateTime SubmissionDate { get; set; }

        public int RecordsNumber { get; set; }

        public string Command { get; set; }

        /// <summary>
        /// Produces three lines: id, submission date in the current culture's default format, and
        /// the subclass's type name.
        /// </summary>
        public override string ToString()
        {
            StringBuilder message = new StringBuilder();
            message.Append("Job ID: " + Id).Append(Environment.NewLine)
                .Append("Date Submitted: " + SubmissionDate).Append(Environment.NewLine)
                .Append("Job Type: " + JobTypeName).Append(Environment.NewLine);
            return message.ToString();
        }
    }
}
