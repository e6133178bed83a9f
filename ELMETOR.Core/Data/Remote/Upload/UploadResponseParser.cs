/*
 * Reads the XML replies of the upload dataflow service: the new job's Id, Link and CreatedDate,
 * and a job's status. Each method loads the reply into its own XmlDocument and takes the first
 * element of each tag name at any depth. The JobState overload calls the string overload for its
 * status text, and ParseCreateUploadJobResponse calls ParseUploadResponse for the Id.
 */
using System;
using System.Globalization;
using System.Xml;
using ELMETOR.Core.Model.Services.Jobs;
using ELMETOR.Core.Model.Services.Jobs.Core;

namespace ELMETOR.Core.Data.Remote.Upload
{
    public class UploadResponseParser
    {
        public String ParseGetStatusResponse(String response)
        {
            XmlDocument document = Load(response);
            XmlNodeList status = document.GetElementsByTagName("Status");
            XmlNodeList errorMessage = document.GetElementsByTagName("ErrorMessage");
            // An Aborted reply with an ErrorMessage gives two lines, the status and then the
            // message, and any other status gives its text alone. A reply with no Status element
            // throws on status[0].
            if(status[0].InnerText == "Aborted" && errorMessage.Count > 0)
            {
                return status[0].InnerText + Environment.NewLine + errorMessage[0].InnerText;
            }
            else if (status[0].InnerText == "Completed")
            {
                return status[0].InnerText;
            }
            else
                return status[0].InnerText;
        }

        public String ParseUploadResponse(String response)
        {
            XmlDocument document = Load(response);
            return document.GetElementsByTagName("Id")[0].InnerText;
        }
    
        /// <summary>
        /// The job of a created LoadDataSource dataflow: its Id, its self Link and its CreatedDate.
        /// </summary>
        public UploadJob ParseCreateUploadJobResponse(String response)
        {
            // The reply is parsed twice, here for Link and CreatedDate and again inside
            // ParseUploadResponse for the Id.
            XmlDocument document = Load(response);
            // CreatedDate is parsed with the invariant culture, so it reads the same whatever the
            // machine's regional settings.
            return new UploadJob()
            {
                Id = ParseUploadResponse(response),
                Link = document.GetElementsByTagName("Link")[0].InnerText,
                SubmissionDate = DateTime.Parse(document.GetElementsByTagName("CreatedDate")[0].InnerText, CultureInfo.InvariantCulture)
            };
        }

        /// <summary>
        /// A Completed job with no failed entities is a success; the abort reason is the status
        /// text above with its error message.
        /// </summary>
        public JobState ParseGetStatusResponse(String jobId, String response)
        {
            XmlDocument document = Load(response);
            // Enum.Parse is case-sensitive here and throws on status text that names no JobStatus
            // member.
            JobStatus status = (JobStatus)Enum.Parse(typeof(JobStatus), document.GetElementsByTagName("Status")[0].InnerText);
            XmlNodeList failed = document.GetElementsByTagName("FailedEntityCount");
            // Example: Completed with FailedEntityCount "3" is a failure, Completed with "0" or
            // with no such element is a success, and Aborted is a failure.
            bool success = status == JobStatus.Completed && (failed.Count == 0 || failed[0].InnerText == "0");
            XmlNodeList completed = document.GetElementsByTagName("CompletedDate");
            DateTime? completedDate = null;
            // CompletedDate stays null when the element is missing or empty.
            if (completed.Count > 0 && completed[0].InnerText != String.Empty)
            {
                completedDate = DateTime.Parse(completed[0].InnerText, CultureInfo.InvariantCulture);
            }
            // The result carries only the success flag, and its other two parts are left null.
            JobResult result = new JobResult(success ? JobComplitionStatus.Success : JobComplitionStatus.Failure, null, null);
            // The status text comes from parsing the reply again with the string overload, so an
            // aborted job's text includes its error message.
            return new JobState(jobId, status, result, ParseGetStatusResponse(response), completedDate);
        }

        private static XmlDocument Load(String response)
        {
            XmlDocument document = new XmlDocument();
            // With no resolver, external entities and DTDs named in the reply are not fetched.
            document.XmlResolver = null;
            document.LoadXml(response);
            return document;
        }
    }
}
