/*
 * Formats messages as "[local time] source: text" and hands each line first to the TraceSource and
 * then to every registered consumer, in registration order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ELMETOR.Core.Infrastructure.RemoteCommunication;
using System.Net;

namespace ELMETOR.Core.Infrastructure.Logging
{
    public class Logger
    {
        private readonly string sourceName;
        private readonly TraceSource traceSource;
        private readonly List<ILogConsumer> logConsumers;

        public Logger(string sourceName, TraceSource traceSource)
        {
            this.sourceName = sourceName;
            this.traceSource = traceSource;
            logConsumers = new List<ILogConsumer>();
        }

        public void Log(string message, TraceEventType level)
        {
            var logTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            var line = string.Format("[{0}] {1}: {2}", logTime, sourceName, message);
            // The event id is always 0; consumers receive the same formatted line and level that
            // went to the TraceSource.
            traceSource.TraceEvent(level, 0, line);
            logConsumers.ForEach(c => c.Consume(level, line));
        }

        public void Log(string message)
        {
            // Messages without a level are logged as Information.
            Log(message, TraceEventType.Information);
        }

        public void Log(string message, RequestResult requestResult)
        {
            // Enum.GetName yields the member name, e.g. "NotFound" for 404, or null for a code
            // with no member, which formats as empty text.
            string responseCodeText = Enum.GetName(typeof(HttpStatusCode), requestResult.Status);
            var extendedMessage = string.Format("{0}:\n Http status code: {1}\n Response contents: {2}", message, responseCodeText, requestResult.Content);
            Log(extendedMessage);
        }

        public void RegisterLogConsumer(ILogConsumer consumer)
        {
            logConsumers.Add(consumer);
        }
    }
}
