/*
 * Manages the Windows service entry through P/Invoke calls into advapi32. Each public method opens
 * the service control manager, then creates or opens the service, acts on it and closes every
 * handle it opened; the manager handle is closed in a finally block. Failures are raised as
 * ApplicationException carrying the service id.
 */
using System;
using System.Runtime.InteropServices;

namespace ELMETOR.Service.Utils
{
    /// <summary>
    /// Installs, starts, stops and removes the service through the service control manager
    /// (advapi32).
    /// </summary>
    public static class WindowsServiceUtils
    {
        private const uint ScManagerAllAccess = 0xF003F;
        private const uint ServiceAllAccess = 0xF01FF;
        private const uint ServiceWin32OwnProcess = 0x00000010;
        private const uint ServiceControlStop = 0x00000001;

        /// <summary>
        /// Sequential layout makes the struct match the native status record field by field, and
        /// ControlService fills it in.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct ServiceStatus
        {
            public uint ServiceType, CurrentState, ControlsAccepted, Win32ExitCode, ServiceSpecificExitCode, CheckPoint, WaitHint;
        }

        /// <summary>
        /// A null machine name opens the local machine's manager, and a null database name opens
        /// the default database.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern IntPtr OpenSCManager(string machineName, string databaseName, uint access);

        /// <summary>
        /// No CharSet is given, so strings are marshaled as ANSI by default.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern IntPtr CreateService(IntPtr manager, string serviceName, string displayName, uint access, uint serviceType,
            ServiceBootFlag startType, ServiceError errorControl, string binaryPath, string loadOrderGroup, IntPtr tagId,
            string dependencies, string account, string password);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern IntPtr OpenService(IntPtr manager, string serviceName, uint access);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool StartService(IntPtr service, int argumentCount, string[] arguments);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool ControlService(IntPtr service, uint control, ref ServiceStatus status);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool DeleteService(IntPtr service);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool CloseServiceHandle(IntPtr handle);

        /// <summary>
        /// Registers the program as an automatically started service and starts it.
        /// </summary>
        public static void InstallAndStart(string serviceId, string description, string exePath)
        {
            var manager = OpenManager();
            try
            {
                // Null load order group, dependencies, account and password install the service
                // with no dependencies under the LocalSystem account. exePath is passed to the
                // manager as given.
                var service = CreateService(manager, serviceId, description, ServiceAllAccess, ServiceWin32OwnProcess,
                    ServiceBootFlag.AutoStart, ServiceError.Normal, exePath, null, IntPtr.Zero, null, null, null);
                // A zero handle means the create failed, for example because a service with that
                // id already exists, and the finally block still closes the manager.
                if (service == IntPtr.Zero)
                {
                    throw new ApplicationException("Failed to install service " + serviceId);
                }
                // The service handle is closed before the start result is checked, so it is
                // released even when the start fails.
                var started = StartService(service, 0, null);
                CloseServiceHandle(service);
                if (!started)
                {
                    throw new ApplicationException("Failed to start service " + serviceId);
                }
            }
            finally
            {
                CloseServiceHandle(manager);
            }
        }

        /// <summary>
        /// Stops the service, if it runs, and removes it.
        /// </summary>
        public static void Uninstall(string serviceId)
        {
            var manager = OpenManager();
            try
            {
                var service = OpenService(manager, serviceId, ServiceAllAccess);
                if (service == IntPtr.Zero)
                {
                    throw new ApplicationException("Service not installed: " + serviceId);
                }
                var status = new ServiceStatus();
                // The stop result is ignored, so a service that is already stopped can still be
                // removed.
                ControlService(service, ServiceControlStop, ref status);
                // DeleteService only marks the service for removal, and the entry goes once the
                // service has stopped and every handle to it is closed.
                var deleted = DeleteService(service);
                CloseServiceHandle(service);
                if (!deleted)
                {
                    throw new ApplicationException("Failed to remove service " + serviceId);
                }
            }
            finally
            {
                CloseServiceHandle(manager);
            }
        }

        private static IntPtr OpenManager()
        {
            // Opening the manager with full access needs administrator rights, and without them
            // the call returns zero and this throws.
            var manager = OpenSCManager(null, null, ScManagerAllAccess);
            if (manager == IntPtr.Zero)
            {
                throw new ApplicationException("Cannot open the service control manager.");
            }
            return manager;
        }
    }
}
