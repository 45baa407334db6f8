using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using DeviceService;

namespace iCareFone.Manager
{
    /// <summary>
    /// Copies phone files to the backup folders under the user's Documents, deletes them on the
    /// phone, and compresses photos.
    /// </summary>
    public class FilesBackupManager
    {
        private static readonly object _lock = new object();
        private static FilesBackupManager instance = null;

        /// <summary>
        /// The JPEG quality, 0 to 100, of a compressed photo.
        /// </summary>
        private const long CompressQuality = 50;

        private FilesBackupManager() { }

        public static FilesBackupManager GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null) { instance = new FilesBackupManager(); }
                }
            }

            return instance;
        }

        /// <summary>
        /// Backups of large files deleted from the phone.
        /// </summary>
        public string LargeFilesBackupPath
        {
            get { return GetFolder("Large Files"); }
        }

        /// <summary>
        /// Backups of photos deleted from the phone.
        /// </summary>
        public string DeletePhotosPath
        {
            get { return GetFolder("Deleted Photos"); }
        }

        /// <summary>
        /// The originals of photos compressed on the phone.
        /// </summary>
        public string CompressPhotosPath
        {
            get { return GetFolder("Compressed Photos"); }
        }

        /// <summary>
        /// Copies a phone file into a folder and returns the copy's path. A name already taken
        /// there gets a number, as "IMG_0001 (1).JPG", so no copy overwrites another.
        /// </summary>
        public string BackupFile(string phonePath, string folder)
        {
            string localPath = Path.Combine(folder, Path.GetFileName(phonePath));
            for (int i = 1; File.Exists(localPath); i++)
            {
                localPath = Path.Combine(folder, Path.GetFileNameWithoutExtension(phonePath) + " (" + i + ")" + Path.GetExtension(phonePath));
            }
            DeviceManager.GetInstance().CurrentDevice.CopyFromDevice(phonePath, localPath);
            return localPath;
        }

        /// <summary>
        /// Copies each phone file into the backup folder, unless that is null, and deletes it on
        /// the phone. Progress goes from 0 to 100. A cancel stops before the next file. Returns
        /// the files deleted.
        /// </summary>
        public List<string> BackupAndDelete(IList<string> phonePaths, string backupFolder, Action<double> progress, CancellationToken token)
        {
            DeviceInfo device = DeviceManager.GetInstance().CurrentDevice;
            return ForEachFile(phonePaths, progress, token, phonePath =>
            {
                if (backupFolder != null)
                {
                    BackupFile(phonePath, backupFolder);
                }
                device.DeleteFile(phonePath);
                return true;
            });
        }

        /// <summary>
        /// Keeps the original of each photo in CompressPhotosPath and writes a smaller copy back
        /// to the phone. A photo that would not get smaller stays as it is. Returns the photos
        /// compressed.
        /// </summary>
        public List<string> CompressPhotos(IList<string> phonePaths, Action<double> progress, CancellationToken token)
        {
            DeviceInfo device = DeviceManager.GetInstance().CurrentDevice;
            string folder = CompressPhotosPath;
            return ForEachFile(phonePaths, progress, token, phonePath =>
            {
                string original = BackupFile(phonePath, folder);
                string compressed = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".jpg");
                bool smaller = CompressPhoto(original, compressed);
                if (smaller)
                {
                    device.CopyToDevice(compressed, phonePath);
                }
                File.Delete(compressed);
                return smaller;
            });
        }

        /// <summary>
        /// Writes a JPEG copy of a photo at a lower quality; true when the copy is smaller.
        /// </summary>
        public bool CompressPhoto(string source, string target)
        {
            ImageCodecInfo jpegCodec = ImageCodecInfo.GetImageEncoders().First(p => p.FormatID == ImageFormat.Jpeg.Guid);
            using (EncoderParameters parameters = new EncoderParameters(1))
            using (Image image = Image.FromFile(source))
            {
                parameters.Param[0] = new EncoderParameter(Encoder.Quality, CompressQuality);
                image.Save(target, jpegCodec, parameters);
            }
            return new FileInfo(target).Length < new FileInfo(source).Length;
        }

        private static List<string> ForEachFile(IList<string> phonePaths, Action<double> progress, CancellationToken token, Func<string, bool> work)
        {
            List<string> done = new List<string>();
            for (int i = 0; i < phonePaths.Count && !token.IsCancellationRequested; i++)
            {
                if (work(phonePaths[i]))
                {
                    done.Add(phonePaths[i]);
                }
                if (progress != null)
                {
                    progress((i + 1) * 100.0 / phonePaths.Count);
                }
            }
            return done;
        }

        private static string GetFolder(string name)
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "iCareFone Cleaner", name);
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
