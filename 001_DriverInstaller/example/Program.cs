/*
 * Installs the driver from the console: when a listed file is missing, it downloads the package,
 * unpacks it once the download completes, and waits up to one minute for the unpacking to finish,
 * exiting with 1 if it does not.
 */
using System;
using System.Threading;
using DriverInstaller;

namespace DriverInstallerExample
{
    /// <summary>
    /// Checks whether the driver package that Drivers.xml lists is in place; if not, downloads it
    /// with progress, unpacks it and says done.
    /// </summary>
    internal class Program
    {
        private static int Main()
        {
            DriverDownloader downloader = DriverDownloader.GetInstance();
            if (!downloader.IsNeedDownload())
            {
                Console.WriteLine("The driver is in place.");
                return 0;
            }

            ManualResetEvent done = new ManualResetEvent(false);
            downloader.ProgressChangedEvent += arg => Console.WriteLine("Downloading {0}%", arg.Value);
            // Unpacking runs on the download's worker thread, inside this handler; all handlers
            // are attached before StartDownload so that no event from that thread is missed.
            downloader.DownloadCompleted += args => ExtractDriver.GetInstance().Extract(downloader.GetDownloadPath());
            ExtractDriver.GetInstance().ExtractProgressEvent += args => Console.WriteLine("Unpacking {0:0}%", args.Value);
            ExtractDriver.GetInstance().ExtractCompleteEvent += args => done.Set();

            downloader.StartDownload();
            // A failed download or a failed unpacking never sets the event, so both end here after
            // the full minute.
            if (!done.WaitOne(TimeSpan.FromMinutes(1)))
            {
                downloader.StopDownload();
                Console.WriteLine("The driver could not be downloaded and unpacked.");
                return 1;
            }
            Console.WriteLine("Done: the driver is in place.");
            return 0;
        }
    }
}
