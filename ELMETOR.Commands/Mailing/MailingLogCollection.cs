/*
 * Log consumer that keeps every message in memory, ignoring the event type, until Flush clears the
 * list.
 */
using System.Collections.Generic;
using System.Diagnostics;
using ELMETOR.Core.Infrastructure.Logging;

namespace ELMETOR.Commands.Mailing
{
    public class MailingLogCollection : ILogConsumer
    {
        private readonly List<string> logs;

        public MailingLogCollection()
        {
            this.logs = new List<string>();
        }

        public void Consume(TraceEventType eventType, string message)
        {
            this.logs.Add(message);
        }

        public void Flush()
        {
            this.logs.Clear();
        }

        /// <summary>
        /// Returns the live list, so later Consume or Flush calls change what a caller already
        /// holds.
        /// </summary>
        public IEnumerable<string> GetLogs()
        {
            return this.logs;
        }
    }
}
