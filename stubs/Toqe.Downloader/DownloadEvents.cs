// Stand-in for the event types of the Toqe.Downloader library: the types alone. DriverInstaller
// does the transfer itself and raises these.
using System;

namespace Toqe.Downloader.Business.Contract.Events
{
    public class DownloadDelegates
    {
        public delegate void DownloadStartedHandler(DownloadStartedEventArgs args);

        public delegate void DownloadCompletedHandler(DownloadEventArgs args);
    }

    public class DownloadEventArgs : EventArgs
    {
    }

    public class DownloadStartedEventArgs : DownloadEventArgs
    {
    }
}
