/*
 * Finds and removes clutter on the current phone, and remembers when it was last cleaned. A single
 * shared instance is created on first use, and its constructor reads the last junk and temp clean
 * dates from the CleanTime table. Scan replaces the five result lists with fresh device queries
 * and then raises ScanCompleted; the view models reload their rows from those lists when it fires.
 * CleanJunkFiles and CleanTempFiles delete what the last scan listed, empty that list, and write
 * the clean date back to the database through SaveCleanTime. Device access goes to DeviceManager's
 * CurrentDevice each time, so the phone connected at that moment is the one used.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using DeviceService;
using Tenorshare.Util.SQLite;

namespace iCareFone.Manager
{
    /// <summary>
    /// Scans the connected phone for junk files (Library/Caches), temp files (tmp), photos, large
    /// music and video files (under Media) and apps, and cleans the junk and temp files. The date
    /// of each clean is kept in the CleanTime table of iCareFone.db.
    /// </summary>
    public class ScanAndCleanManager
    {
        /// <summary>
        /// Phone-side folder paths handed to DeviceInfo.GetFiles; MediaFolder is only searched for
        /// large music and video.
        /// </summary>
        public const string JunkFilesFolder = "/Library/Caches";
        public const string TempFilesFolder = "/tmp";
        public const string MediaFolder = "/Media";

        /// <summary>
        /// Music and video files from this size on count as large: 10 MB.
        /// </summary>
        public const long LargeFileSize = 10 * 1024 * 1024;

        /// <summary>
        /// Kept in lower case because IsVideo and IsMedia lower the extension before looking it up,
        /// so ".MOV" matches too.
        /// </summary>
        public static readonly string[] VideoExtensions = { ".mp4", ".m4v", ".mov", ".avi" };
        public static readonly string[] MusicExtensions = { ".mp3", ".m4a", ".aac", ".wav" };

        /// <summary>
        /// Only guards the first creation in GetInstance; the lists and dates themselves are not
        /// locked.
        /// </summary>
        private static readonly object _lock = new object();
        private static ScanAndCleanManager instance = null;

        /// <summary>
        /// Raised when a scan has filled the lists.
        /// </summary>
        public event EventHandler ScanCompleted;

        private ScanAndCleanManager()
        {
            JunkFiles = new List<string>();
            TempFiles = new List<string>();
            Photos = new List<PhotoInfoWrapper>();
            LargeFiles = new List<string>();
            Apps = new List<AppInfo>();
            using (SQLiteConnection sqliteConnection = new SQLiteConnection("Data Source = " + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "iCareFone.db")))
            {
                using (SQLiteCommand dbCommand = new SQLiteCommand())
                {
                    sqliteConnection.Open();
                    dbCommand.Connection = sqliteConnection;
                    DataTable result = new SQLiteHelper(dbCommand).Select("SELECT * FROM CleanTime");
                    // Maps each row's name to its parsed time; ToDictionary throws on a repeated
                    // name, so the table must hold at most one row per name. Times are parsed with
                    // the invariant culture, which reads back the "o" round-trip text that
                    // SaveCleanTime writes.
                    Dictionary<string, DateTime> times = result.AsEnumerable().ToDictionary(v => v["name"].ToString(), t => DateTime.Parse(t["time"].ToString(), CultureInfo.InvariantCulture));
                    DateTime time;
                    // A name with no row yet gives DateTime.MinValue, the value that means "never
                    // cleaned".
                    LastCleanJunkFileDateTime = times.TryGetValue("junkFile", out time) ? time : DateTime.MinValue;
                    LastCleanTempFileDateTime = times.TryGetValue("tempFile", out time) ? time : DateTime.MinValue;
                    sqliteConnection.Close();
                }
            }
        }

        public static ScanAndCleanManager GetInstance()
        {
            // The outer check skips the lock once the instance exists; the inner check stops two
            // threads that both saw null from building two instances.
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null) { instance = new ScanAndCleanManager(); }
                }
            }

            return instance;
        }

        /// <summary>
        /// DateTime.MinValue until the first clean.
        /// </summary>
        public DateTime LastCleanJunkFileDateTime { get; private set; }

        public DateTime LastCleanTempFileDateTime { get; private set; }

        public List<string> JunkFiles { get; private set; }

        public List<string> TempFiles { get; private set; }

        public List<PhotoInfoWrapper> Photos { get; private set; }

        public List<string> LargeFiles { get; private set; }

        public List<AppInfo> Apps { get; private set; }

        /// <summary>
        /// Fills the lists from the connected phone.
        /// </summary>
        public void Scan()
        {
            DeviceInfo device = DeviceManager.GetInstance().CurrentDevice;
            // Each list is replaced by a new one rather than filled in place, so a caller that
            // kept an old list reference still sees the previous scan's results.
            JunkFiles = device.GetFiles(JunkFilesFolder);
            TempFiles = device.GetFiles(TempFilesFolder);
            Photos = device.GetPhotos();
            // The && checks the extension first, so the size is only asked of the phone for music
            // and video. For example, a 12 MB "clip.MOV" is 12582912 bytes, at least 10485760, so
            // it is kept; a 9 MB .mp3 or a 50 MB .flac is left out. A file of exactly 10 MB
            // counts.
            LargeFiles = device.GetFiles(MediaFolder).Where(p => IsMedia(p) && device.GetFileSize(p) >= LargeFileSize).ToList();
            Apps = device.GetApps();
            // Raised on whatever thread ran Scan; listeners have to move to the UI thread
            // themselves.
            if (ScanCompleted != null)
            {
                ScanCompleted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The total size of phone files.
        /// </summary>
        public long GetSize(IEnumerable<string> files)
        {
            DeviceInfo device = DeviceManager.GetInstance().CurrentDevice;
            // An empty sequence gives 0; Enumerable.Sum on long values throws OverflowException
            // rather than wrapping.
            return files.Sum(p => device.GetFileSize(p));
        }

        /// <summary>
        /// Deletes the junk files found by the last scan, stores the clean's date and returns the
        /// size freed.
        /// </summary>
        public long CleanJunkFiles()
        {
            // If a delete throws, the exception leaves here before the list is emptied or the date
            // saved, so the old list and date stay.
            long size = Delete(JunkFiles);
            JunkFiles = new List<string>();
            // Local time is stored, and it is kept both in memory and in the database so the next
            // start shows the same date.
            LastCleanJunkFileDateTime = DateTime.Now;
            SaveCleanTime("junkFile", LastCleanJunkFileDateTime);
            return size;
        }

        public long CleanTempFiles()
        {
            long size = Delete(TempFiles);
            TempFiles = new List<string>();
            LastCleanTempFileDateTime = DateTime.Now;
            SaveCleanTime("tempFile", LastCleanTempFileDateTime);
            return size;
        }

        public static bool IsVideo(string path)
        {
            // Path.GetExtension keeps the dot, so "a.M4V" gives ".m4v" and matches; a name with no
            // extension gives "" and matches nothing.
            return VideoExtensions.Contains(Path.GetExtension(path).ToLowerInvariant());
        }

        private static bool IsMedia(string path)
        {
            return IsVideo(path) || MusicExtensions.Contains(Path.GetExtension(path).ToLowerInvariant());
        }

        private long Delete(List<string> files)
        {
            DeviceInfo device = DeviceManager.GetInstance().CurrentDevice;
            long size = 0;
            foreach (string file in files)
            {
                // Each file's size is read just before its delete and added to the total; a
                // failing delete ends the loop with the exception, so no total is returned and the
                // remaining files are left.
                size += device.GetFileSize(file);
                device.DeleteFile(file);
            }
            return size;
        }

        private void SaveCleanTime(string name, DateTime time)
        {
            using (SQLiteConnection sqliteConnection = new SQLiteConnection("Data Source = " + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "iCareFone.db")))
            {
                using (SQLiteCommand dbCommand = new SQLiteCommand())
                {
                    sqliteConnection.Open();
                    dbCommand.Connection = sqliteConnection;
                    // Values go in as parameters rather than into the SQL text. INSERT OR REPLACE
                    // overwrites the existing row for a name only if the table treats name as
                    // unique.
                    dbCommand.CommandText = "INSERT OR REPLACE INTO CleanTime (name, time) VALUES (@name, @time)";
                    dbCommand.Parameters.AddWithValue("@name", name);
                    // The "o" format keeps the full date, time and offset kind, so the
                    // constructor's invariant Parse gets the same instant back.
                    dbCommand.Parameters.AddWithValue("@time", time.ToString("o", CultureInfo.InvariantCulture));
                    dbCommand.ExecuteNonQuery();
                    sqliteConnection.Close();
                }
            }
        }
    }
}
