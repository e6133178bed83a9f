/*
 * Builds an upload body in memory and replays it into a request stream. Initialize must run before
 * DataSizeInBytes or WriteTo, otherwise the buffer is empty. Each call to Initialize appends to
 * the buffer, so a second call duplicates the content. WriteTo rewinds the buffer first, so it can
 * be replayed more than once.
 */
using System;
using System.IO;
using ELMETOR.Core.Data.Local;

namespace ELMETOR.Core.Model.Services.Uploading.DataProviders
{
  public class DataProviderBase
  {
    /// <summary>
    /// The buffer is copied 200000 bytes per read.
    /// </summary>
    private static int ChunkSize = 200000;

    protected MemoryStream MemoryStream { get; private set; }

    public long DataSizeInBytes
    {
      get
      {
        return MemoryStream.Length;
      }
    }

    public DataFormat Format { get; private set; }

    public DataProviderBase(DataFormat format)
    {
      Format = format;
      MemoryStream = new MemoryStream();
    }

    public void WriteTo(Stream stream)
    {
      // Rewinding here is needed because Initialize leaves the position at the end, and reading
      // from there would copy nothing.
      MemoryStream.Seek(0, SeekOrigin.Begin);

      // chunk the data by ChunkSize bytes
      var buffer = new byte[ChunkSize];
      int bytesRead = MemoryStream.Read(buffer, 0, buffer.Length);
      while (bytesRead > 0)
      {
        stream.Write(buffer, 0, bytesRead);
        bytesRead = MemoryStream.Read(buffer, 0, buffer.Length);
      }
    }

    public void Dispose()
    {
      if (MemoryStream != null)
      {
        MemoryStream.Dispose();
      }
    }
  }

  /// <summary>
  /// The IDisposable contract is satisfied by the Dispose inherited from DataProviderBase.
  /// </summary>
  public class CsvDataDataProvider : DataProviderBase, IDataProvider, IDisposable
  {
    private readonly string filePath;
    private readonly string entityTypeName;

    public CsvDataDataProvider(string filePath, string entityTypeName, DataFormat dataFormat)
      : base(dataFormat)
    {
      this.filePath = filePath;
      this.entityTypeName = entityTypeName;
    }

    /// <summary>
    /// The output is a header line, the file's first line, and then every remaining line, each
    /// ending in '\n'. Encoding.UTF8.GetBytes adds no byte order mark. A missing file throws from
    /// the StreamReader before anything is written.
    /// </summary>
    public void Initialize()
    {
      var encoding = System.Text.Encoding.UTF8;
      using (var reader = new StreamReader(filePath))
      {
        var header = string.Format("Bing Spatial Data Services, 1.0, {0}\n", entityTypeName);
        var data = encoding.GetBytes(header);
        MemoryStream.Write(data, 0, data.Length);

        var dataTypes = reader.ReadLine();
        if (dataTypes != null)
        {
          // Every '@' in the first line becomes a comma, so "A@B" is written as "A,B".
          dataTypes = dataTypes.Replace("@", ",") + "\n";
          data = encoding.GetBytes(dataTypes);
          MemoryStream.Write(data, 0, data.Length);
        }

        var line = reader.ReadLine();
        while (line != null)
        {
          data = encoding.GetBytes(line + "\n");
          MemoryStream.Write(data, 0, data.Length);
          line = reader.ReadLine();
        }
      }
    }
  }
}
