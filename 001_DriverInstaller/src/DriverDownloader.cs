/*
 * Finds, once per process, the package entry in Drivers.xml whose OSType matches this system, and
 * downloads its RemoteUri to a zip in the temp folder on a background thread. StartDownload and
 * StopDownload share the current request and a stopped flag under one lock; the worker checks them
 * after every read, so a stop or a newer start silences an older download. Progress is raised as a
 * whole percent only when it changes, then 100 and completion once the file is closed.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Toqe.Downloader.Business.Contract.Events;

namespace DriverInstaller
{
    /// <summary>
    /// Downloads the driver package that Drivers.xml, beside the program, lists for this OS type
    /// (x64 or x86).
    /// </summary>
    public class DriverDownloader
    {
        private static readonly object _lock = new object();
        private static DriverDownloader instance = null;
        private readonly DriverItem driverItem;
        private HttpWebRequest request;
        private bool stopped;

        public event DownloadDelegates.DownloadStartedHandler DownloadStarted;
        public event ProgressChangeEventHandle ProgressChangedEvent;
        public event DownloadDelegates.DownloadCompletedHandler DownloadCompleted;

        private DriverDownloader()
        {
            Drivers drivers = XmlParser.DeserializeFromXml<Drivers>(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Drivers.xml"));
            string osType = Environment.Is64BitOperatingSystem ? "x64" : "x86";
            if (drivers != null && drivers.DriverItems != null)
            {
                // The first item whose OSType matches, ignoring case, wins; with none, driverItem
                // stays null and IsNeedDownload reports false.
                driverItem = drivers.DriverItems.FirstOrDefault(p => osType.Equals(p.OSType, StringComparison.OrdinalIgnoreCase));
            }
        }

        public static DriverDownloader GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null) { instance = new DriverDownloader(); }
                }
            }

            return instance;
        }

        /// <summary>
        /// The folder the driver package is unpacked into.
        /// </summary>
        internal static string DriverFolder
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Drivers"); }
        }

        /// <summary>
        /// True while a file of the package is missing from the driver folder. With no package
        /// listed for this OS there is nothing to download.
        /// </summary>
        public bool IsNeedDownload()
        {
            return driverItem != null && driverItem.DriverFileInfos.Any(p => !File.Exists(Path.Combine(DriverFolder, p.Name)));
        }

        public string GetDownloadPath()
        {
            // The package name alone decides the temp file, so a later download overwrites the
            // earlier zip.
            return Path.Combine(Path.GetTempPath(), driverItem.Name + ".zip");
        }

        /// <summary>
        /// Downloads on a worker thread. A failed download raises no completion.
        /// </summary>
        public void StartDownload()
        {
            // The request is created before taking the lock and recorded as current, so a worker
            // still running from an earlier start sees it is no longer current and quits.
            HttpWebRequest newRequest = (HttpWebRequest)WebRequest.Create(driverItem.RemoteUri);
            lock (_lock)
            {
                request = newRequest;
                stopped = false;
            }
            // A background thread does not keep the process alive once Main returns.
            new Thread(() => Download(newRequest)) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Stops a running download; no completion follows.
        /// </summary>
        public void StopDownload()
        {
            lock (_lock)
            {
                stopped = true;
                if (request != null)
                {
                    request.Abort();
                }
            }
        }

        private bool IsStopped(HttpWebRequest current)
        {
            lock (_lock)
            {
                // True after StopDownload, or when StartDownload has since replaced this request
                // with a newer one.
                return stopped || request != current;
            }
        }

        private void Download(HttpWebRequest current)
        {
            // Starts at -1 so that the first chunk always raises progress, even at 0%.
            int lastPercent = -1;
            try
            {
                using (WebResponse response = current.GetResponse())
                using (Stream input = response.GetResponseStream())
                using (FileStream output = File.Create(GetDownloadPath()))
                {
                    // Started is raised only once the response has arrived and the target file is
                    // created.
                    if (DownloadStarted != null)
                    {
                        DownloadStarted(new DownloadStartedEventArgs());
                    }
                    long total = response.ContentLength;
                    long received = 0;
                    byte[] buffer = new byte[81920];
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        // Checked after each read and before writing, so a stop takes effect
                        // within one 81920-byte chunk.
                        if (IsStopped(current))
                        {
                            return;
                        }
                        output.Write(buffer, 0, read);
                        received += read;
                        // Integer percent of received over ContentLength, e.g. 40960 of 163840
                        // bytes gives 25; with no length given (-1), it stays 0 until the end.
                        int percent = total > 0 ? (int)(received * 100 / total) : 0;
                        if (percent != lastPercent && ProgressChangedEvent != null)
                        {
                            ProgressChangedEvent(new DownloadProgressEventArgs() { Value = percent });
                        }
                        lastPercent = percent;
                    }
                }
                // Checked again after the streams close, so a stop during the last read still
                // suppresses completion.
                if (IsStopped(current))
                {
                    return;
                }
                // Makes 100 the last progress even when the length was unknown and every chunk
                // reported 0.
                if (lastPercent != 100 && ProgressChangedEvent != null)
                {
                    ProgressChangedEvent(new DownloadProgressEventArgs() { Value = 100 });
                }
                if (DownloadCompleted != null)
                {
                    DownloadCompleted(new DownloadEventArgs());
                }
            }
            catch (Exception)
            {
                // Refused, broken off or stopped: the package stays missing, so IsNeedDownload
                // stays true.
            }
        }
    }
}
