/*
 * Carries a download progress value to ProgressChangeEventHandle subscribers.
 */
using System;

namespace DriverInstaller
{
    public class DownloadProgressEventArgs : EventArgs
    {
        public double Value { get; set; }
    }
}
