/*
 * Entry point that picks the run mode from command-line switches. -console runs the application in
 * the foreground, -install and -uninstall register or remove the Windows service named by the
 * serviceId app setting, and no switch hands control to the service control manager. The switches
 * are checked in that order, so -console wins when several are given.
 */
using ELMETOR.Service.Utils;
using System;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;

namespace ELMETOR.Service
{
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Contains("-console"))
            {
                var app = new ElmetorServiceApplication();
                app.Start();

                // Blocks until a key is pressed, after which Main returns.
                Console.ReadKey();
            }
            else if (args.Contains("-install"))
            {
                var serviceId = ConfigurationManager.AppSettings["serviceId"];
                var serviceDescription = ConfigurationManager.AppSettings["serviceDescription"];

                WindowsServiceUtils.InstallAndStart(serviceId, serviceDescription, Assembly.GetExecutingAssembly().Location);
            }
            else if (args.Contains("-uninstall"))
            {
                WindowsServiceUtils.Uninstall(ConfigurationManager.AppSettings["serviceId"]);
            }
            else
            {
                ServiceBase.Run(new ServiceBase[]
                {
                    new ElmetorService()
                });
            }
        }
    }
}
