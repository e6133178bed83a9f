/*
 * Uses the current working directory as the mutex name, so one instance runs per directory.
 */
using System.IO;

namespace ELMETOR.Core.Intialization
{
  internal class DefaultInitializationOptionsProvider : IElmetorIntializationOptionsProvider
  {
    public string MutexName { get { return Directory.GetCurrentDirectory(); } }
  }
}
