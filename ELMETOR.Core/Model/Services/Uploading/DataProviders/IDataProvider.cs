/*
 * Disposable data source that reports its size in bytes and its format, and writes its data into a
 * stream.
 */
using System;
using System.IO;
using ELMETOR.Core.Data.Local;

namespace ELMETOR.Core.Model.Services.Uploading.DataProviders
{
    public interface IDataProvider: IDisposable
    {
        long DataSizeInBytes { get; }

        DataFormat Format { get; }

        void Initialize();

        void WriteTo(Stream stream);
    }
}
