// Stand-in for Tenorshare.Util's MultProcessUtil: finds another running copy of this program and
// brings its window to the front.
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;

namespace Tenorshare.Util
{
    public static class MultProcessUtil
    {
        /// <summary>
        /// Another process with this program's name, or null when this is the only copy.
        /// </summary>
        public static Process RunningInstance()
        {
            Process current = Process.GetCurrentProcess();
            return Process.GetProcessesByName(current.ProcessName).FirstOrDefault(p => p.Id != current.Id);
        }

        /// <summary>
        /// Restores and activates the window of the given copy; false when it has none or it
        /// cannot be activated.
        /// </summary>
        public static bool HandleRunningInstance(Process instance)
        {
            IntPtr handle = instance.MainWindowHandle;
            if (handle == IntPtr.Zero)
            {
                return false;
            }
            ShowWindowAsync(handle, SW_RESTORE);
            return SetForegroundWindow(handle);
        }

        private const int SW_RESTORE = 9;

        [DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
    }
}
