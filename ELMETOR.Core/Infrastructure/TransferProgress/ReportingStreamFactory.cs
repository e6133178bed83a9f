/*
 * Wraps a stream so writes pass through while progress is logged as a percentage of a size given
 * up front. The factory holds one logger and hands it to every wrapper it creates. Each wrapper
 * keeps its own count of bytes written. Reads, seeks and length changes are forwarded and leave
 * the count unchanged.
 */
using System;
using System.IO;
using ELMETOR.Core.Infrastructure.Logging;

namespace ELMETOR.Core.Infrastructure.TransferProgress
{
    public class ReportingStreamFactory
    {
        private readonly Logger logger;

        internal ReportingStreamFactory(Logger logger)
        {
            this.logger = logger;
        }

        public Stream Create(Stream baseStream, long sizeInBytes)
        {
            return new WriteProgressReportingStream(baseStream, sizeInBytes, logger);
        }
    }

    internal class WriteProgressReportingStream : Stream
    {
        private const string LogTemplate = "progress {0}%";

        private readonly Logger logger;
        private readonly Stream internalStream;
        /// <summary>
        /// This is the divisor for progress. With zero the first write logs 100.00, and later
        /// writes log nothing because the difference becomes NaN.
        /// </summary>
        private readonly long totalSizeInBytes;
        private double lastReportedProgress;
        private long bytesWritten;

        public WriteProgressReportingStream(Stream internalStream, long totalSizeInBytes, Logger logger)
        {
            this.internalStream = internalStream;
            this.totalSizeInBytes = totalSizeInBytes;
            this.logger = logger;
            lastReportedProgress = 0.0;
            bytesWritten = 0;
        }

        public override void Flush()
        {
            internalStream.Flush();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return internalStream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            internalStream.SetLength(value);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return internalStream.Read(buffer, offset, count);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            internalStream.Write(buffer, offset, count);

            // The count grows only after the base write returns, so a failing write is not
            // counted.
            bytesWritten += count;
            var progress = ((double)bytesWritten) / totalSizeInBytes;
            // A line is logged only when progress moves more than 0.1 from the last report. With
            // 1000 bytes total in 100-byte writes, reports come at 200, 400, 600, 800 and 1000
            // bytes.
            if (Math.Abs(lastReportedProgress - progress) > 0.1)
            {
                // The percentage is capped at 100 when more bytes arrive than declared, and F
                // prints two decimals.
                var progressStr = Math.Min(progress * 100, 100).ToString("F");
                logger.Log(string.Format(LogTemplate, progressStr));
                lastReportedProgress = progress;
            }
        }

        public override bool CanRead
        {
            get { return internalStream.CanRead; }
        }

        public override bool CanSeek
        {
            get { return internalStream.CanSeek; }
        }

        public override bool CanWrite
        {
            get { return internalStream.CanWrite; }
        }

        public override long Length
        {
            get { return internalStream.Length; }
        }

        public override long Position
        {
            get { return internalStream.Position; }
            set { internalStream.Position = value; }
        }
    }
}
