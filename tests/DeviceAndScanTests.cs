/*
 * Drives the device watcher and the scan through a phone that is a local folder under
 * TestPhone.Root, and checks the states, names and sizes they report. The first test builds the
 * folder in steps, from root and Trust marker to device description, then removes the marker and
 * at last the whole folder. It expects exactly WaitingForTrust, Connected, Activity, Disconnected
 * from DeviceModePropertyChanged, in that order. The scan tests write files of known sizes under
 * typical paths, run ScanCommand and wait for the Apps item to reach ScanComplete before reading
 * sizes; the clean test then reloads the saved manager to read the stored clean dates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DeviceService;
using iCareFone.Manager;
using iCareFone.ViewModel;
using Xunit;

namespace Tests
{
    public class DeviceAndScanTests
    {
        /// <summary>
        /// The scan test writes files at this size and one byte on either side of it, so the
        /// expected large-file total pins down which of them are counted.
        /// </summary>
        private const long Large = ScanAndCleanManager.LargeFileSize;

        [Fact]
        public void APhoneThatAppearsWaitsForTrustIsReadAndGoes()
        {
            // The phone is unplugged first, so that the recorded states begin with the folder this
            // test creates.
            TestPhone.Unplug();
            List<DeviceState> states = new List<DeviceState>();
            // Each add is locked because the event may be raised on another thread than the
            // test's.
            ModeChangeEventHandler onChange = (s, e) => { lock (states) { states.Add(e.State); } };
            DeviceManager.GetInstance().DeviceModePropertyChanged += onChange;
            try
            {
                Directory.CreateDirectory(TestPhone.Root);
                // An empty Trust file is present when the device description appears, and the
                // phone is expected to stop at WaitingForTrust until the file is deleted below.
                File.WriteAllText(TestPhone.Local("/Trust"), "");
                TestPhone.WriteDeviceXml();
                TestPhone.WaitFor(() => TestPhone.State == DeviceState.WaitingForTrust);

                File.Delete(TestPhone.Local("/Trust"));
                TestPhone.WaitFor(() => TestPhone.State == DeviceState.Activity);
                Assert.Equal("Test Phone", DeviceManager.GetInstance().CurrentDevice.Device.DeviceName);

                // Deleting the folder with all its contents is expected to take the phone to
                // Disconnected.
                Directory.Delete(TestPhone.Root, true);
                TestPhone.WaitFor(() => TestPhone.State == DeviceState.Disconnected);
            }
            finally
            {
                // DeviceManager is one shared instance, so the handler is removed even on failure;
                // left attached, it would keep recording into this list during later tests.
                DeviceManager.GetInstance().DeviceModePropertyChanged -= onChange;
            }
            // Connected is never waited for, yet must come between WaitingForTrust and Activity;
            // the comparison is exact, so any repeated or extra state fails.
            Assert.Equal(new[] { DeviceState.WaitingForTrust, DeviceState.Connected, DeviceState.Activity, DeviceState.Disconnected }, states.ToArray());
        }

        [Theory]
        [InlineData("iPhone7,2", "iPhone 6")]
        [InlineData("iPad6,7", "iPad Pro 12.9-inch (WiFi)")]
        [InlineData("iPod7,1", "iPod touch 6G")]
        [InlineData("Watch1,1", "Watch1,1")]
        public void ProductTypesBecomeTheModelNamesThePicturesKnow(string productType, string model)
        {
            // A known product type becomes its model name; an unknown one, as Watch1,1, comes back
            // unchanged.
            Assert.Equal(model, DeviceManager.GetInstance().ConvertProductTypeToDeviceType(productType));
        }

        [Fact]
        public void TheScanFindsTheSizeOfEachItem()
        {
            TestPhone.PlugIn();
            // The two cache files, 100 + 200, are expected to make the junk size 300; the file
            // under /tmp is the only temp file, 50.
            TestPhone.WriteFile("/Library/Caches/web.db", 100);
            TestPhone.WriteFile("/Library/Caches/maps/tiles.bin", 200);
            TestPhone.WriteFile("/tmp/upload.part", 50);
            TestPhone.WriteFile("/DCIM/100APPLE/IMG_0001.JPG", 300);
            TestPhone.WriteFile("/Media/Videos/trip.mp4", Large);
            TestPhone.WriteFile("/Media/Music/song.mp3", Large + 1);
            TestPhone.WriteFile("/Media/Music/short.mp3", Large - 1);
            TestPhone.WriteFile("/Media/Books/book.pdf", Large);
            TestPhone.WriteFile("/Applications/Maps/Maps.app", 400);
            ScanViewModel scan = new ScanViewModel();

            scan.ScanCommand.Execute(null);
            TestPhone.WaitFor(() => scan.Apps.State == ScanItemState.ScanComplete);

            Assert.Equal(300, scan.JunkFiles.Size);
            Assert.Equal(50, scan.TempFiles.Size);
            Assert.Equal(300, scan.Photos.Size);
            // 2 * Large + 1 can only be one file of exactly Large plus song.mp3 at Large + 1:
            // short.mp3, one byte under, is left out, and only one of the two files of exactly
            // Large counts.
            Assert.Equal(2 * Large + 1, scan.LargeFiles.Size);
            Assert.Equal(400, scan.Apps.Size);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ACleanDeletesExactlyItsFilesAndKeepsItsDate(bool junk)
        {
            // The stored data is restored at the start and again at the end, so a clean date saved
            // by another run cannot spoil the MinValue check below.
            TestPhone.RestoreDatabase();
            TestPhone.PlugIn();
            string[] junkFiles = { TestPhone.WriteFile("/Library/Caches/web.db", 100), TestPhone.WriteFile("/Library/Caches/maps/tiles.bin", 200) };
            string[] tempFiles = { TestPhone.WriteFile("/tmp/upload.part", 50) };
            string photo = TestPhone.WriteFile("/DCIM/100APPLE/IMG_0001.JPG", 300);
            ScanViewModel scan = new ScanViewModel();
            scan.ScanCommand.Execute(null);
            TestPhone.WaitFor(() => scan.Apps.State == ScanItemState.ScanComplete);
            // The item is taken before its command runs, so WaitFor watches the same instance the
            // clean updates.
            ScanItemInfo item = junk ? scan.JunkFiles : scan.TempFiles;
            // A one-second margin below the start of the clean for the stored date.
            DateTime before = DateTime.Now.AddSeconds(-1);

            (junk ? scan.DeleteJunkFilesCommand : scan.DeleteTempFilesCommand).Execute(null);
            TestPhone.WaitFor(() => item.State == ScanItemState.CleanComplete);

            // CleanedSize is 300 for junk (100 + 200) and 50 for temp.
            Assert.Equal(junk ? 300 : 50, item.CleanedSize);
            Assert.All(junk ? junkFiles : tempFiles, p => Assert.False(TestPhone.Exists(p)));
            // The files of the other category and the photo must all still be there.
            Assert.All(junk ? tempFiles : junkFiles, p => Assert.True(TestPhone.Exists(p)));
            Assert.True(TestPhone.Exists(photo));
            // The manager is read back from storage, so the date checked is the saved one; the
            // other category's date must still be DateTime.MinValue.
            ScanAndCleanManager reloaded = TestPhone.Reload<ScanAndCleanManager>();
            Assert.InRange(junk ? reloaded.LastCleanJunkFileDateTime : reloaded.LastCleanTempFileDateTime, before, DateTime.Now);
            Assert.Equal(DateTime.MinValue, junk ? reloaded.LastCleanTempFileDateTime : reloaded.LastCleanJunkFileDateTime);
            TestPhone.RestoreDatabase();
        }
    }
}
