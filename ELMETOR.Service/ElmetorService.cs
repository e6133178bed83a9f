using System.ServiceProcess;

namespace ELMETOR.Service
{
    /// <summary>
    /// Runs ElmetorServiceApplication while the service control manager keeps the service started.
    /// </summary>
    public class ElmetorService : ServiceBase
    {
        private readonly ElmetorServiceApplication application = new ElmetorServiceApplication();

        protected override void OnStart(string[] args)
        {
            application.Start();
        }

        protected override void OnStop()
        {
            application.Stop();
        }
    }
}
