/*
 * Tests the update check and the installer download against a local HTTP server. The server
 * answers /versions.xml with a fixed list of three builds and answers any other path with text
 * that is not a version list. For /setup.exe it sends part of a file and then stalls. Check points
 * the current version at a URL, sets the installed and skipped builds, and returns what
 * NewVersionEvent reports. The view model tests use the shared Upgrade view model from
 * ViewModelLocator.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using iCareFone.Manager;
using iCareFone.ViewModel;
using Xunit;

namespace Tests
{
    public class UpgradeTests : IDisposable
    {
        private const string VersionList = "<Versions>"
            + "<Version BuildNumber=\"1.0.0.0\" BuildTime=\"2016-08-01\"><Features>Old</Features></Version>"
            + "<Version BuildNumber=\"1.1.0.0\" BuildTime=\"2016-09-01\"><Features>A</Features><Features>B</Features></Version>"
            + "<Version BuildNumber=\"1.2.0.0\" BuildTime=\"2016-10-01\"><Features>C</Features></Version>"
            + "</Versions>";

        /// <summary>
        /// Keeps the stalled installer reply open until Dispose sets it, so the handler thread ends
        /// before the server closes.
        /// </summary>
        private readonly ManualResetEventSlim release = new ManualResetEventSlim();
        private readonly LocalServer server;

        public UpgradeTests()
        {
            server = new LocalServer(Serve);
        }

        public void Dispose()
        {
            release.Set();
            server.Dispose();
        }

        private void Serve(System.Net.HttpListenerContext context)
        {
            if (context.Request.Url.AbsolutePath == "/setup.exe")
            {
                // Part of the installer, then nothing until the test ends.
                context.Response.ContentLength64 = 1000000;
                // It sends 100,000 of the announced 1,000,000 bytes, which is a tenth, so progress
                // can rise above 0 but cannot reach 100.
                context.Response.OutputStream.Write(new byte[100000], 0, 100000);
                context.Response.OutputStream.Flush();
                release.Wait(10000);
                return;
            }
            byte[] body = Encoding.UTF8.GetBytes(context.Request.Url.AbsolutePath == "/versions.xml" ? VersionList : "not a version list");
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        private static iCareFone.Manager.Version Check(string versionFile, string installed, string skipped)
        {
            VersionInfo current = VersionManager.GetInstance().CurrentVersion;
            current.Links["versionFile"] = versionFile;
            current.Version = installed;
            current.SkipVersion = skipped;
            // It starts as a non-null object, so a null result means the event was actually raised
            // with null. If the event is never raised, the result stays non-null.
            iCareFone.Manager.Version reported = new iCareFone.Manager.Version();
            NewVersionEventHandle onNewVersion = (s, v) => reported = v;
            UpgradeHelper.GetInstance().NewVersionEvent += onNewVersion;
            UpgradeHelper.GetInstance().CheckNewVersion();
            UpgradeHelper.GetInstance().NewVersionEvent -= onNewVersion;
            return reported;
        }

        [Fact]
        public void ANewerBuildIsReportedWithTheFeaturesOfEveryNewerBuild()
        {
            iCareFone.Manager.Version reported = Check(server.Url("/versions.xml"), "1.0.0.0", "");

            Assert.Equal("1.2.0.0", reported.BuildNumber);
            Assert.Equal("2016-10-01", reported.BuildTime);
            Assert.Equal(new[] { "A", "B", "C" }, reported.Features.ToArray());
        }

        [Theory]
        [InlineData("/versions.xml", "1.2.0.0", "")]
        [InlineData("/versions.xml", "1.10.0.0", "")]
        [InlineData("/versions.xml", "1.0.0.0", "1.2.0.0")]
        [InlineData("/garbage.xml", "1.0.0.0", "")]
        [InlineData(null, "1.0.0.0", "")]
        public void NoUpdateIsReported(string path, string installed, string skipped)
        {
            // With no path, the URL uses a free port where nothing listens, so the request fails.
            string versionFile = path == null ? "http://localhost:" + LocalServer.FreePort() + "/versions.xml" : server.Url(path);

            Assert.Null(Check(versionFile, installed, skipped));
        }

        [Fact]
        public void CheckCommandShowsTheNewVersion()
        {
            VersionInfo current = VersionManager.GetInstance().CurrentVersion;
            current.Links["versionFile"] = server.Url("/versions.xml");
            current.Version = "1.1.0.0";
            current.SkipVersion = "";
            UpgradeViewModel upgrade = ViewModelLocator.GetInstance().Upgrade;

            upgrade.CheckCommand.Execute(null);
            TestPhone.WaitFor(() => upgrade.Mode == UpgradeMode.New);

            Assert.Equal("1.2.0.0", upgrade.NewVersion.BuildNumber);
            Assert.Equal(new[] { "C" }, upgrade.NewVersion.Features.ToArray());
        }

        [Fact]
        public void TheInstallerDownloadReportsProgressAndStops()
        {
            VersionManager.GetInstance().CurrentVersion.Links["download"] = server.Url("/setup.exe");
            UpgradeViewModel upgrade = ViewModelLocator.GetInstance().Upgrade;

            upgrade.InstallCommand.Execute(null);
            TestPhone.WaitFor(() => upgrade.DownloadProgress > 0);
            Assert.Equal(UpgradeMode.Download, upgrade.Mode);

            upgrade.StopCommand.Execute(null);
            TestPhone.WaitFor(() => upgrade.Mode == UpgradeMode.New);
            // Stopping returns the mode to New before the stalled download can finish.
            Assert.True(upgrade.DownloadProgress < 100);
        }
    }
}
