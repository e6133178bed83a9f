using System;
using System.Xml;

namespace ELMETOR.Core.Data.Remote.Upload
{
    public class UploadRequestSerializer
    {
        /// <summary>
        /// Returns the first Status text, followed by the first ErrorMessage on a new line only
        /// when the status is Aborted.
        /// </summary>
        public String ParseGetStatusResponse(String response)
        {
            XmlDocument document = new XmlDocument();
            // Stops the parser from fetching external DTDs or entities named in the reply.
            document.XmlResolver = null;
            document.LoadXml(response);
            XmlNodeList status = document.GetElementsByTagName("Status");
            XmlNodeList errorMessage = document.GetElementsByTagName("ErrorMessage");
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
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(response);
            // Takes the first Id element anywhere in the reply.
            return document.GetElementsByTagName("Id")[0].InnerText;
        }
    }
}
