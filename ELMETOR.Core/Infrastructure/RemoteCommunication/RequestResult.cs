/*
 * Holds an HTTP response's body text and status code, set once by the constructor and read-only
 * afterwards.
 */
using System.Net;

namespace ELMETOR.Core.Infrastructure.RemoteCommunication
{
    public class RequestResult
    {
        public string Content { get; private set; }

        public HttpStatusCode Status { get; private set; }

        public RequestResult(string content, HttpStatusCode status)
        {
            Content = content;
            Status = status;
        }
    }
}
