/*
 * Runs the driver download and unpacking against a local HTTP server whose response each test
 * picks through the static answer field: a full package, a response that stalls after 1000 bytes,
 * or status 500. The static constructor writes Drivers.xml beside the program with both OS entries
 * pointing at that server, and each instance constructor deletes the Drivers folder so every test
 * begins without unpacked files. Download chains download completion to extraction and reports
 * whether extraction completed within its wait. Since answer and release are static and shared,
 * the tests rely on running one at a time.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Threading;
using DriverInstaller;
using Xunit;

namespace Tests
{
    public class DriverInstallerTests : IDisposable
    {
        private static readonly string DriverFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Drivers");
        /// <summary>
        /// Holds the slow response open until a test or Dispose sets it; Serve waits for it at most
        /// 10 seconds.
        /// </summary>
        private static readonly ManualResetEventSlim release = new ManualResetEventSlim();
        /// <summary>
        /// Which response Serve gives: "package", "slow" or "error"; each test sets it first.
        /// </summary>
        private static string answer = "package";
        /// <summary>
        /// Created once for the class; Serve answers every request it receives.
        /// </summary>
        private static readonly LocalServer server = new LocalServer(Serve);

        static DriverInstallerTests()
        {
            // The drivers list beside the program names this test's server for both OS types.
            string package = server.Url("/MobileDeviceDriver.zip");
            // Both DriverItem entries, x64 and x86, name the same package and the same two files,
            // so the test runs alike on either OS type.
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Drivers.xml"),
                "<Drivers><DriverItem Name=\"MobileDeviceDriver\" OSType=\"x64\" RemoteUri=\"" + package + "\"><DriverFileInfo Name=\"MobileDevice.inf\" /><DriverFileInfo Name=\"MobileDevice.sys\" /></DriverItem>"
                + "<DriverItem Name=\"MobileDeviceDriver\" OSType=\"x86\" RemoteUri=\"" + package + "\"><DriverFileInfo Name=\"MobileDevice.inf\" /><DriverFileInfo Name=\"MobileDevice.sys\" /></DriverItem></Drivers>");
        }

        public DriverInstallerTests()
        {
            // Deleting the folder before each test leaves no unpacked driver files from an earlier
            // test.
            if (Directory.Exists(DriverFolder))
            {
                Directory.Delete(DriverFolder, true);
            }
        }

        public void Dispose()
        {
            // Lets a Serve call still stalled on the slow answer return at once instead of waiting
            // out its 10 seconds.
            release.Set();
        }

        private static void Serve(System.Net.HttpListenerContext context)
        {
            // The archive is built on every request: two entries of 100000 bytes, the same bytes
            // each time because Random is seeded with 1.
            MemoryStream zip = new MemoryStream();
            // leaveOpen is true, so disposing the archive finishes the zip data while the
            // MemoryStream stays readable below.
            using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            {
                foreach (string name in new[] { "MobileDevice.inf", "MobileDevice.sys" })
                {
                    byte[] content = new byte[100000];
                    new Random(1).NextBytes(content);
                    using (Stream entry = archive.CreateEntry(name).Open())
                    {
                        entry.Write(content, 0, content.Length);
                    }
                }
            }
            // The error answer sets status 500 only and writes no body.
            if (answer == "error")
            {
                context.Response.StatusCode = 500;
                return;
            }
            // The full length is announced even for the slow answer, so the client sees a response
            // that is incomplete until the rest is written.
            context.Response.ContentLength64 = zip.Length;
            if (answer == "slow")
            {
                // Sends the first 1000 bytes and flushes them so the client receives them, then
                // blocks until release is set or 10 seconds pass.
                context.Response.OutputStream.Write(zip.ToArray(), 0, 1000);
                context.Response.OutputStream.Flush();
                release.Wait(10000);
            }
            // Writes the rest: for the slow answer from offset 1000, zip.Length - 1000 bytes;
            // otherwise the whole archive from offset 0.
            context.Response.OutputStream.Write(zip.ToArray(), answer == "slow" ? 1000 : 0, (int)zip.Length - (answer == "slow" ? 1000 : 0));
        }

        /// <summary>
        /// Downloads as DriverDownloadDialog does, and counts what is raised.
        /// </summary>
        private static bool Download(Action whileRunning, out double lastProgress, out double lastExtract)
        {
            // -1 marks that no progress or extract event was raised; the failed-download test
            // expects progress to stay -1.
            double progress = -1, extract = -1;
            ManualResetEventSlim completed = new ManualResetEventSlim();
            ManualResetEventSlim started = new ManualResetEventSlim();
            DriverDownloader downloader = DriverDownloader.GetInstance();
            Toqe.Downloader.Business.Contract.Events.DownloadDelegates.DownloadStartedHandler onStarted = args => started.Set();
            ProgressChangeEventHandle onProgress = arg => progress = arg.Value;
            // A finished download starts extraction of the downloaded file, so the completed
            // signal below means both steps ended.
            Toqe.Downloader.Business.Contract.Events.DownloadDelegates.DownloadCompletedHandler onCompleted = args => ExtractDriver.GetInstance().Extract(downloader.GetDownloadPath());
            ExtractProgressEventHandel onExtract = args => extract = args.Value;
            ExtractCompleteEventHandel onExtracted = args => completed.Set();
            downloader.DownloadStarted += onStarted;
            downloader.ProgressChangedEvent += onProgress;
            downloader.DownloadCompleted += onCompleted;
            ExtractDriver.GetInstance().ExtractProgressEvent += onExtract;
            ExtractDriver.GetInstance().ExtractCompleteEvent += onExtracted;
            try
            {
                downloader.StartDownload();
                if (whileRunning != null)
                {
                    // The action waits for DownloadStarted so that it acts on a running download;
                    // no start within 10 seconds fails the test.
                    Assert.True(started.Wait(10000));
                    whileRunning();
                }
                // Ten seconds for a full package downloaded without interference, one second where
                // completion is expected not to come, so those tests end quickly.
                bool done = completed.Wait(whileRunning == null && answer == "package" ? 10000 : 1000);
                lastProgress = progress;
                lastExtract = extract;
                return done;
            }
            finally
            {
                // The downloader and extractor are shared instances, so every handler is removed
                // even when an assertion fails.
                downloader.DownloadStarted -= onStarted;
                downloader.ProgressChangedEvent -= onProgress;
                downloader.DownloadCompleted -= onCompleted;
                ExtractDriver.GetInstance().ExtractProgressEvent -= onExtract;
                ExtractDriver.GetInstance().ExtractCompleteEvent -= onExtracted;
            }
        }

        [Fact]
        public void DownloadsAndUnpacksTheDriverPackage()
        {
            answer = "package";
            // The Drivers folder was just deleted, so a download must be reported as needed.
            Assert.True(DriverDownloader.GetInstance().IsNeedDownload());

            double progress, extract;
            Assert.True(Download(null, out progress, out extract));

            Assert.Equal(100, progress);
            Assert.Equal(100, extract);
            Assert.False(DriverDownloader.GetInstance().IsNeedDownload());
            // The unpacked .sys file has the 100000 bytes Serve put into the archive.
            Assert.Equal(100000, new FileInfo(Path.Combine(DriverFolder, "MobileDevice.sys")).Length);
        }

        [Fact]
        public void AStoppedDownloadRaisesNoCompletion()
        {
            answer = "slow";
            // Reset so the slow response really stalls; the action below stops the download and
            // only then releases the server.
            release.Reset();

            double progress, extract;
            Assert.False(Download(() => { DriverDownloader.GetInstance().StopDownload(); release.Set(); }, out progress, out extract));

            // Only the first 1000 bytes had been sent before the stop, so progress cannot have
            // reached 100.
            Assert.True(progress < 100);
            Assert.True(DriverDownloader.GetInstance().IsNeedDownload());
        }

        [Fact]
        public void AFailedDownloadLeavesTheDriverMissing()
        {
            answer = "error";

            double progress, extract;
            Assert.False(Download(null, out progress, out extract));

            // With status 500 no progress event is raised, so the starting -1 remains.
            Assert.Equal(-1, progress);
            Assert.True(DriverDownloader.GetInstance().IsNeedDownload());
        }

        [Fact]
        public void AnUnreadableArchiveRaisesNoCompletion()
        {
            // A temp file holding plain text stands for a broken archive; Extract is called
            // directly, with no download.
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "not a zip");
            bool completed = false;
            ExtractCompleteEventHandel onExtracted = args => completed = true;
            ExtractDriver.GetInstance().ExtractCompleteEvent += onExtracted;

            ExtractDriver.GetInstance().Extract(path);

            ExtractDriver.GetInstance().ExtractCompleteEvent -= onExtracted;
            File.Delete(path);
            Assert.False(completed);
            Assert.True(DriverDownloader.GetInstance().IsNeedDownload());
        }
    }
}
