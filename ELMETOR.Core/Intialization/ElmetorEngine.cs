using System;

namespace ELMETOR.Core.Intialization
{
    /// <summary>
    /// Builds the services, takes the one-instance mutex of the working folder and creates the temp
    /// folder; Dispose gives both back.
    /// </summary>
    public class ElmetorEngine : IDisposable
    {
        public ElmetorServicesLocator Services { get; private set; }

        public void Initialize()
        {
            Services = new ElmetorModule().Build();
            Services.MutexHolder.Initialize(new DefaultInitializationOptionsProvider());
            Services.TempFolderManager.Intialize();
        }

        public void Dispose()
        {
            if (Services != null)
            {
                Services.TempFolderManager.Dispose();
                Services.MutexHolder.Dispose();
            }
        }
    }
}
