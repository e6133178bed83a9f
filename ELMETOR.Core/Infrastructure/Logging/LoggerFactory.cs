using System.Collections.Generic;
using System.Diagnostics;

namespace ELMETOR.Core.Infrastructure.Logging
{
    /// <summary>
    /// Makes the loggers of the application and hands each default consumer to every one of them,
    /// those made before the consumer was added included.
    /// </summary>
    public class LoggerFactory
    {
        private readonly List<Logger> loggers = new List<Logger>();
        private readonly List<ILogConsumer> defaultConsumers = new List<ILogConsumer>();

        /// <summary>
        /// Writes to the shared "ELMETOR" trace source.
        /// </summary>
        public Logger Create(string name)
        {
            return Create(name, new TraceSource("ELMETOR"));
        }

        public Logger Create(string name, TraceSource traceSource)
        {
            var logger = new Logger(name, traceSource);
            defaultConsumers.ForEach(logger.RegisterLogConsumer);
            loggers.Add(logger);
            return logger;
        }

        public void AddDefaultLogConsumer(ILogConsumer consumer)
        {
            defaultConsumers.Add(consumer);
            loggers.ForEach(l => l.RegisterLogConsumer(consumer));
        }
    }
}
