/*
 * Unpacks a zip entry by entry into the driver folder, creating each entry's directory first and
 * overwriting files already there. Progress and completion go to the subscribers of one shared
 * instance, on the caller's thread; any exception inside the archive work ends the call quietly.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace DriverInstaller
{
    /// <summary>
    /// Unpacks a downloaded driver package into the driver folder.
    /// </summary>
    public class ExtractDriver
    {
        private static readonly object _lock = new object();
        private static ExtractDriver instance = null;

        public event ExtractProgressEventHandel ExtractProgressEvent;
        public event ExtractCompleteEventHandel ExtractCompleteEvent;

        private ExtractDriver() { }

        public static ExtractDriver GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null) { instance = new ExtractDriver(); }
                }
            }

            return instance;
        }

        /// <summary>
        /// Progress goes from 0 to 100 by entries, the last one 100; the completion follows. An
        /// unreadable archive raises no completion.
        /// </summary>
        public void Extract(string path)
        {
            try
            {
                using (ZipArchive archive = ZipFile.OpenRead(path))
                {
                    int count = archive.Entries.Count;
                    int done = 0;
                    RaiseProgress(0);
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        // Entry paths are kept relative to the driver folder, so the archive's
                        // subfolders are recreated beneath it.
                        string target = Path.Combine(DriverDownloader.DriverFolder, entry.FullName);
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        // An entry with an empty Name is a folder entry; only its directory is
                        // created.
                        if (entry.Name.Length > 0)
                        {
                            entry.ExtractToFile(target, true);
                        }
                        done++;
                        // Each entry counts, folders too: with 4 entries progress reads 0, 25, 50,
                        // 75, 100.
                        RaiseProgress(done * 100.0 / count);
                    }
                    if (count == 0)
                    {
                        RaiseProgress(100);
                    }
                }
            }
            catch (Exception)
            {
                return;
            }
            // Raised outside the try, so an exception thrown by a completion handler is not
            // swallowed here.
            if (ExtractCompleteEvent != null)
            {
                ExtractCompleteEvent(EventArgs.Empty);
            }
        }

        private void RaiseProgress(double value)
        {
            if (ExtractProgressEvent != null)
            {
                ExtractProgressEvent(new ExtractProgressEventArgs() { Value = value });
            }
        }
    }
}
