/*
 * Sends HTTP requests and returns the response body as text along with its status code. Every
 * overload builds its request through Create, which can redirect the request to a configured
 * service base. An overload then writes a body if there is one, and finally DownloadResponse reads
 * the whole reply.
 */
using System.IO;
using System.Net;
using ELMETOR.Core.Infrastructure.TransferProgress;
using ELMETOR.Core.Infrastructure.Logging;
using ELMETOR.Core.Infrastructure.Configuration;
using ELMETOR.Core.Model.Services.Uploading.DataProviders;

namespace ELMETOR.Core.Infrastructure.RemoteCommunication
{
  public class ServiceClient
  {
    private const int ChunkSize = 16384; // 16k
    private readonly ReportingStreamFactory streamFactory;
    private readonly string serviceUrl;

    /// <summary>
    /// When serviceUrl is set, every request goes to its scheme, host and port, keeping the path
    /// and query of the given uri.
    /// </summary>
    public ServiceClient(ReportingStreamFactory streamFactory, string serviceUrl)
    {
      this.streamFactory = streamFactory;
      this.serviceUrl = serviceUrl;
    }

    private WebRequest Create(string uri)
    {
      // The uri must be absolute, or new Uri throws. The trailing slash is trimmed because
      // PathAndQuery starts with '/', and keeping both would double the slash.
      return WebRequest.Create(string.IsNullOrEmpty(serviceUrl) ? uri : serviceUrl.TrimEnd('/') + new System.Uri(uri).PathAndQuery);
    }

    public RequestResult SendRequest(string uri, string method)
    {
      var request = (HttpWebRequest)Create(uri);
      request.Method = method;
      return DownloadResponse(request);
    }

    public RequestResult SendRequest(string uri, IDataProvider dataProvider)
    {
      var request = (HttpWebRequest)Create(uri);
      request.Method = "POST";
      request.ContentType = "text/plain";
      // ContentLength is set and write buffering is turned off, so the body streams straight out.
      // WriteTo must therefore write exactly DataSizeInBytes bytes, or the request fails.
      request.ContentLength = dataProvider.DataSizeInBytes;
      // When using Stream objects, the WebRequest.ContentLength property must be set before writing to the stream.
      request.AllowWriteStreamBuffering = false;

      // The reporting stream wraps the request stream with the total size so progress can be
      // reported. Both streams are disposed before the response is read, which completes the body.
      using (var stream = request.GetRequestStream())
      using (var reportingStream = streamFactory.Create(stream, dataProvider.DataSizeInBytes))
      {
        dataProvider.WriteTo(reportingStream);
      }

      return DownloadResponse(request);
    }

    /// <summary>
    /// The data is copied in 16 KB chunks from the stream's current position to its end. No
    /// ContentLength is set here, so write buffering stays at its default.
    /// </summary>
    public RequestResult SendRequest(string uri, Stream data)
    {
      var request = (HttpWebRequest)Create(uri);
      request.Method = "POST";
      request.ContentType = "application/xml";

      var buffer = new byte[ChunkSize];

      using (var stream = request.GetRequestStream())
      {
        var bytesRead = data.Read(buffer, 0, buffer.Length);
        while (bytesRead > 0)
        {
          stream.Write(buffer, 0, bytesRead);
          bytesRead = data.Read(buffer, 0, buffer.Length);
        }
      }

      return DownloadResponse(request);
    }

    /// <summary>
    /// GetResponse throws a WebException for error statuses, so those never become a RequestResult.
    /// A null response stream yields an empty string.
    /// </summary>
    private static RequestResult DownloadResponse(HttpWebRequest request)
    {
      using (var response = request.GetResponse())
      {
        using (var stream = response.GetResponseStream())
        {
          var receivedData = string.Empty;
          if (stream != null)
          {
            using (var reader = new StreamReader(stream))
            {
              receivedData = reader.ReadToEnd();
            }
          }
          return new RequestResult(receivedData, ((HttpWebResponse)response).StatusCode);
        }
      }
    }
  }
}
