/*
 * Receives each log message together with its trace event type.
 */
using System.Diagnostics;

namespace ELMETOR.Core.Infrastructure.Logging
{
    public interface ILogConsumer 
    {
        void Consume(TraceEventType eventType, string message);
    }
}
