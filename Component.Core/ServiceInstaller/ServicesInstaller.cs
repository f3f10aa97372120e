/*
 * Installs a Windows service and starts it through the local service control manager in advapi32,
 * using P/Invoke declarations for the few calls it needs. InstallAndStart opens the manager and
 * then opens the named service. When that fails, it creates the service as an own-process,
 * auto-start service. It then asks the service to start and closes every handle it opened before
 * returning. A service that is already running still counts as started.
 */
using System;
using System.Runtime.InteropServices;

namespace Component.Core.ServiceInstaller
{
    /// <summary>
    /// Installs and starts a Windows service through the Windows service manager (Windows only).
    /// </summary>
    public static class ServicesInstaller
    {
        private const uint SC_MANAGER_ALL_ACCESS = 0xF003F;
        private const uint SERVICE_ALL_ACCESS = 0xF01FF;
        private const uint SERVICE_WIN32_OWN_PROCESS = 0x10;
        private const uint SERVICE_AUTO_START = 0x2;
        private const uint SERVICE_ERROR_NORMAL = 0x1;
        private const int ERROR_SERVICE_ALREADY_RUNNING = 1056;

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr OpenSCManager(string machineName, string databaseName, uint access);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr OpenService(IntPtr manager, string serviceName, uint access);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr CreateService(IntPtr manager, string serviceName, string displayName, uint access, uint serviceType,
            uint startType, uint errorControl, string binaryPath, string loadOrderGroup, IntPtr tagId, string dependencies, string user, string password);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool StartService(IntPtr service, int argc, string[] argv);

        [DllImport("advapi32.dll")]
        private static extern bool CloseServiceHandle(IntPtr handle);

        /// <summary>
        /// Installs the service unless it is installed already, then starts it. Gives false when
        /// the service manager refuses, for one when the user is no administrator.
        /// </summary>
        public static bool InstallAndStart(string serviceName, string displayName, string fileName)
        {
            // Null machine and database names open the manager of the local machine and its
            // default database. Without full access the handle is zero and the method returns
            // false at once.
            IntPtr manager = OpenSCManager(null, null, SC_MANAGER_ALL_ACCESS);
            if (manager == IntPtr.Zero)
                return false;
            IntPtr service = OpenService(manager, serviceName, SERVICE_ALL_ACCESS);
            // Any failure to open, not only a missing service, leads to a create attempt. If
            // creating also fails, the handle stays zero.
            if (service == IntPtr.Zero)
                service = CreateService(manager, serviceName, displayName, SERVICE_ALL_ACCESS, SERVICE_WIN32_OWN_PROCESS,
                    SERVICE_AUTO_START, SERVICE_ERROR_NORMAL, fileName, null, IntPtr.Zero, null, null, null);
            // A zero handle short-circuits and skips StartService. When the start fails,
            // SetLastError = true keeps its error for GetLastWin32Error, and the already-running
            // code turns that failure into success.
            bool started = service != IntPtr.Zero
                && (StartService(service, 0, null) || Marshal.GetLastWin32Error() == ERROR_SERVICE_ALREADY_RUNNING);
            // The service handle, when there is one, is closed first and the manager last. Both
            // happen whether create or start failed, so nothing opened after the manager check is
            // left open.
            if (service != IntPtr.Zero)
                CloseServiceHandle(service);
            CloseServiceHandle(manager);
            return started;
        }
    }
}
