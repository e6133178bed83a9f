using System;
using System.Threading;
using ELMETOR.Core.Infrastructure.Configuration;
using ELMETOR.Core.Infrastructure.Logging;
using ELMETOR.Core.Intialization;

namespace ELMETOR.Core.Infrastructure
{
  /// <summary>
  /// Allows one running instance per mutex name by owning a named system mutex until disposed.
  /// </summary>
  internal class NamedMutexHolder : IDisposable
  {
    private Mutex mutex;
    private readonly Logger logger;

    public NamedMutexHolder(Logger logger)
    {
      this.logger = logger;
    }

    public void Initialize(IElmetorIntializationOptionsProvider optionsProvider)
    {
      bool result;
      // A backslash in a mutex name is read as a namespace separator, so path characters become
      // dashes. Example: C:\Tools\Elmetor becomes C--Tools-Elmetor.
      var name = optionsProvider.MutexName.Replace(':', '-').Replace('\\', '-');

      // result is true only when this call created the mutex. Otherwise another instance holds it,
      // and startup stops.
      mutex = new Mutex(true, name, out result);
      if (!result)
      {
        logger.Log("ELMETOR is already running!");
        throw new ApplicationException("ELMETOR Instance is already running with id: " + name);
      }
    }

    public void Dispose()
    {
      if (mutex != null)
      {
        mutex.Dispose();
      }
    }
  }
}
