/*
 * Exercises FilesBackupManager and the large-file and app list view models on a phone folder that
 * the constructor plugs in before each test. BackupOf names the path where a backup is expected
 * and records it, so Dispose removes it afterwards. The view-model tests fill their lists through
 * Scanned, which runs the manager's scan before building the model, then run a command and wait
 * for its end state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using iCareFone.Manager;
using iCareFone.ViewModel;
using iCareFone.ViewModel.ScanItemDetailViewModel;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Photos, large files and apps of a phone folder. The backups land in the user's Documents;
    /// each test removes those it makes.
    /// </summary>
    public class FilesTests : IDisposable
    {
        private const long Large = ScanAndCleanManager.LargeFileSize;
        /// <summary>
        /// Backup paths expected by the running test; File.Delete does nothing for a path that
        /// doesn't exist, so paths of backups never made are harmless here.
        /// </summary>
        private readonly List<string> backups = new List<string>();

        public FilesTests()
        {
            TestPhone.PlugIn();
        }

        public void Dispose()
        {
            backups.ForEach(File.Delete);
        }

        private string BackupOf(string folder, string phonePath)
        {
            // The backup keeps the phone file's name; a renamed copy is looked up by passing the
            // new name itself as phonePath.
            string backup = Path.Combine(folder, Path.GetFileName(phonePath));
            backups.Add(backup);
            return backup;
        }

        [Fact]
        public void TwoPhotosOfOneNameAreBackedUpAndDeleted()
        {
            // Two photos named IMG_9001.JPG in different DCIM folders, 300 and 400 bytes, both go
            // into one backup folder.
            string[] photos = { TestPhone.WriteFile("/DCIM/100APPLE/IMG_9001.JPG", 300), TestPhone.WriteFile("/DCIM/101APPLE/IMG_9001.JPG", 400) };
            string kept = TestPhone.WriteFile("/DCIM/100APPLE/IMG_9003.JPG", 500);
            string folder = FilesBackupManager.GetInstance().DeletePhotosPath;

            List<string> deleted = FilesBackupManager.GetInstance().BackupAndDelete(photos, folder, null, CancellationToken.None);

            // The returned list holds the deleted phone paths in the order given.
            Assert.Equal(photos, deleted.ToArray());
            Assert.Equal(300, new FileInfo(BackupOf(folder, photos[0])).Length);
            // The second copy gets " (1)" before its extension, so the 400-byte photo is backed up
            // as IMG_9001 (1).JPG.
            Assert.Equal(400, new FileInfo(BackupOf(folder, "IMG_9001 (1).JPG")).Length);
            Assert.All(photos, p => Assert.False(TestPhone.Exists(p)));
            Assert.True(TestPhone.Exists(kept));
        }

        [Fact]
        public void CompressWritesASmallerPhotoBackAndKeepsTheOriginal()
        {
            string photo = "/DCIM/100APPLE/IMG_9004.JPG";
            Directory.CreateDirectory(Path.GetDirectoryName(TestPhone.Local(photo)));
            // Random pixels saved at quality 100 give a large JPEG, so a rewrite by the compressor
            // has room to be smaller.
            using (Bitmap image = new Bitmap(200, 200))
            {
                Random random = new Random(1);
                for (int x = 0; x < 200; x++)
                {
                    for (int y = 0; y < 200; y++)
                    {
                        image.SetPixel(x, y, Color.FromArgb(random.Next(256), random.Next(256), random.Next(256)));
                    }
                }
                EncoderParameters best = new EncoderParameters(1);
                best.Param[0] = new EncoderParameter(Encoder.Quality, 100L);
                image.Save(TestPhone.Local(photo), ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid), best);
            }
            // The original bytes are kept to compare with the backup after compression.
            byte[] original = File.ReadAllBytes(TestPhone.Local(photo));

            List<string> compressed = FilesBackupManager.GetInstance().CompressPhotos(new[] { photo }, null, CancellationToken.None);

            Assert.Equal(photo, Assert.Single(compressed));
            Assert.True(new FileInfo(TestPhone.Local(photo)).Length < original.Length);
            // The backup in CompressPhotosPath must be byte for byte the photo as it was before
            // compressing.
            Assert.Equal(original, File.ReadAllBytes(BackupOf(FilesBackupManager.GetInstance().CompressPhotosPath, photo)));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TwoLargeFilesAreDeletedWithOrWithoutABackup(bool backup)
        {
            // Two files at and over the large-file size are selected below; a third of the same
            // size stays unselected.
            string[] media = { TestPhone.WriteFile("/Media/Videos/trip9001.mp4", Large), TestPhone.WriteFile("/Media/Music/song9002.mp3", Large + 1) };
            string kept = TestPhone.WriteFile("/Media/Videos/trip9003.mov", Large);
            LargeFilesViewModel largeFiles = Scanned(() => new LargeFilesViewModel());
            foreach (LargeFilesSelectedItem item in largeFiles.MediaInfoList.Where(i => media.Contains(i.Path)))
            {
                item.IsSelected = true;
            }
            // Only the two paths in media are selected, so the count must be 2.
            Assert.Equal(2, largeFiles.SelectedCount);

            (backup ? largeFiles.BackupAndDeleteMeidaCommand : largeFiles.OnlyDeleteMeidaCommand).Execute(null);
            TestPhone.WaitFor(() => largeFiles.BackupState == LargeFilesBackupState.Complete);

            Assert.Equal(100, largeFiles.BackupProgress);
            // The list keeps only the unselected file, and the selection count falls to 0.
            Assert.Equal(kept, Assert.Single(largeFiles.MediaInfoList).Path);
            Assert.Equal(0, largeFiles.SelectedCount);
            Assert.All(media, p => Assert.False(TestPhone.Exists(p)));
            Assert.True(TestPhone.Exists(kept));
            string folder = FilesBackupManager.GetInstance().LargeFilesBackupPath;
            // The check holds both ways: each backup exists when backing up and is absent when
            // only deleting.
            Assert.All(media, p => Assert.Equal(backup, File.Exists(BackupOf(folder, p))));
        }

        [Fact]
        public void AStoppedDeleteEndsBeforeTheNextFile()
        {
            string[] media = { TestPhone.WriteFile("/Media/Videos/a9001.mp4", Large), TestPhone.WriteFile("/Media/Videos/a9002.mp4", Large), TestPhone.WriteFile("/Media/Videos/a9003.mp4", Large) };
            LargeFilesViewModel largeFiles = Scanned(() => new LargeFilesViewModel());
            foreach (LargeFilesSelectedItem item in largeFiles.MediaInfoList)
            {
                item.IsSelected = true;
            }
            // Stop is asked for at the first progress above 0; with three files the test expects
            // exactly one deleted, so the run must end before starting the next file.
            largeFiles.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "BackupProgress" && largeFiles.BackupProgress > 0)
                {
                    largeFiles.StopBackupCommand.Execute(null);
                }
            };

            largeFiles.OnlyDeleteMeidaCommand.Execute(null);
            TestPhone.WaitFor(() => largeFiles.BackupState == LargeFilesBackupState.Complete);

            Assert.Equal(2, largeFiles.MediaInfoList.Count);
            Assert.Equal(2, media.Count(TestPhone.Exists));
        }

        [Fact]
        public void AnUninstalledAppLeavesThePhoneAndTheList()
        {
            TestPhone.WriteFile("/Applications/Maps/Maps.app", 400);
            TestPhone.WriteFile("/Applications/Notes/Notes.app", 300);
            AppsViewModel apps = Scanned(() => new AppsViewModel());
            AppsSelectedItem maps = apps.AppInfoList.Single(a => a.Info.AppName == "Maps");
            string overlay = null;
            // The overlay text is read at the moment IsUninstalling turns true; with two apps
            // listed it is expected to be "Maps 1/2".
            apps.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "IsUninstalling" && apps.IsUninstalling)
                {
                    overlay = apps.UninstallAppName + " " + apps.UninstallIndex + "/" + apps.UninstallTotal;
                }
            };

            apps.UninstallAppCommand.Execute(maps);
            TestPhone.WaitFor(() => !apps.IsUninstalling);

            Assert.Equal("Maps 1/2", overlay);
            Assert.Equal("Notes", Assert.Single(apps.AppInfoList).Info.AppName);
            // The whole app folder must go, not only its .app file.
            Assert.False(Directory.Exists(TestPhone.Local("/Applications/Maps")));
            Assert.True(TestPhone.Exists("/Applications/Notes/Notes.app"));
        }

        [Fact]
        public void TheSelectedAppsAreUninstalledOneAfterAnother()
        {
            foreach (string app in new[] { "Maps", "Notes", "Clock" })
            {
                TestPhone.WriteFile("/Applications/" + app + "/" + app + ".app", 300);
            }
            AppsViewModel apps = Scanned(() => new AppsViewModel());
            // Maps and Clock are selected, Notes is not.
            apps.AppInfoList.Where(a => a.Info.AppName != "Notes").ToList().ForEach(a => a.IsSelected = true);
            List<string> names = new List<string>(), places = new List<string>();
            // One entry each time UninstallTotal changes; the positions must come as 1/2 then 2/2,
            // while the order of the names is left open and sorted before comparing.
            apps.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "UninstallTotal")
                {
                    names.Add(apps.UninstallAppName);
                    places.Add(apps.UninstallIndex + "/" + apps.UninstallTotal);
                }
            };

            apps.UninstallSelectedAppsCommand.Execute(null);
            TestPhone.WaitFor(() => !apps.IsUninstalling);

            Assert.Equal(new[] { "1/2", "2/2" }, places);
            Assert.Equal(new[] { "Clock", "Maps" }, names.OrderBy(n => n));
            Assert.Equal("Notes", Assert.Single(apps.AppInfoList).Info.AppName);
            Assert.Equal(0, apps.SelectedCount);
            Assert.False(Directory.Exists(TestPhone.Local("/Applications/Maps")));
            Assert.False(Directory.Exists(TestPhone.Local("/Applications/Clock")));
            Assert.True(TestPhone.Exists("/Applications/Notes/Notes.app"));
        }

        /// <summary>
        /// A list view model filled by a scan of the phone.
        /// </summary>
        private static T Scanned<T>(Func<T> create)
        {
            // The manager's scan runs first and the model is built after it.
            ScanAndCleanManager.GetInstance().Scan();
            return create();
        }
    }
}
