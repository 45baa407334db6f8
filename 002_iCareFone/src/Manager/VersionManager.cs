/*
 * Loads the installed product's version record once per process from the database file in the
 * application's base folder. The private constructor reads the first row of the Version table into
 * CurrentVersion, along with the RegMask and LinkTable name maps. The update check and web logging
 * read this data. SkipVersion changes the skipped build both in memory and in the table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Tenorshare.Util.SQLite;

namespace iCareFone.Manager
{
    public class VersionInfo
    {
        public string SoftName { get; set; }

        public string VersionName { get; set; }

        public string Version { get; set; }

        public string BuildTime { get; set; }

        /// <summary>
        /// 产品编号
        /// </summary>
        public int ProductID { get; set; }

        /// <summary>
        /// 产品售卖地
        /// </summary>
        public int SiteID { get; set; }

        /// <summary>
        /// Mask per name, from the name and mask columns of RegMask.
        /// </summary>
        public Dictionary<string, string> RegisterMasks { get; set; }

        /// <summary>
        /// 限制电脑数客户端限注册次数
        /// </summary>
        public int LimitRegisterCount { get; set; }

        /// <summary>
        /// The constructor does not fill LimitRegisterCount above, so it stays 0 unless a caller
        /// sets it.
        /// </summary>
        public int ActivityID { get; set; }

        public int VersionID { get; set; }

        public string SkipVersion { get; set; }

        /// <summary>
        /// URL per name, from LinkTable; UpgradeHelper reads the versionFile entry.
        /// </summary>
        public Dictionary<string, string> Links { get; set; }
    }

    public class VersionManager
    {
        private static readonly object _lock = new object();
        private static VersionManager instance = null;
        public VersionInfo CurrentVersion { get; set; }

        public static VersionManager GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                { if (instance == null) { instance = new VersionManager(); } }
            }

            return instance;
        }

        public void SkipVersion(string version)
        {
            // Memory is updated before the database. A failed write still hides the version for
            // the rest of the run, but not after a restart.
            CurrentVersion.SkipVersion = version;
            using (SQLiteConnection sqliteConnection = new SQLiteConnection("Data Source = " + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "iCareFone.db")))
            {
                using (SQLiteCommand dbCommand = new SQLiteCommand())
                {
                    sqliteConnection.Open();
                    dbCommand.Connection = sqliteConnection;
                    try
                    {
                        // There is no WHERE clause, so every Version row gets the value, though
                        // only row 0 is ever read back.
                        dbCommand.CommandText = "UPDATE Version SET skipVersion = @skipVersion";
                        dbCommand.Parameters.AddWithValue("@skipVersion", version);
                        dbCommand.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                    }
                    sqliteConnection.Close();
                }
            }
        }

        private VersionManager()
        {
            // Created before the query, so CurrentVersion is never null, even when loading fails.
            CurrentVersion = new VersionInfo();
            using (SQLiteConnection sqliteConnection = new SQLiteConnection("Data Source = " + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "iCareFone.db")))
            {
                using (SQLiteCommand dbCommand = new SQLiteCommand())
                {
                    sqliteConnection.Open();
                    dbCommand.Connection = sqliteConnection;
                    SQLiteHelper dbHelper = new SQLiteHelper(dbCommand);
                    try
                    {
                        // Fields are filled in order inside one try. The first failure leaves that
                        // field and every later one at its default, with Links, assigned last,
                        // left null. Examples are an empty Version table making Rows[0] throw, a
                        // repeated name in RegMask making ToDictionary throw, or a column of
                        // another type failing its cast.
                        System.Data.DataTable result = dbHelper.Select("SELECT * FROM Version");
                        CurrentVersion.SoftName = (string)result.Rows[0]["softName"];
                        CurrentVersion.Version = (string)result.Rows[0]["version"];
                        CurrentVersion.VersionName = (string)result.Rows[0]["versionName"];
                        CurrentVersion.RegisterMasks = dbHelper.Select("SELECT * FROM RegMask").AsEnumerable().ToDictionary(v => v["name"].ToString(), t => t["mask"].ToString());
                        CurrentVersion.BuildTime = (string)result.Rows[0]["buildTime"];
                        CurrentVersion.ProductID = (int)result.Rows[0]["productID"];
                        CurrentVersion.SiteID = (int)result.Rows[0]["siteID"];
                        CurrentVersion.ActivityID = (int)result.Rows[0]["activityID"];
                        CurrentVersion.VersionID = (int)result.Rows[0]["versionID"];
                        CurrentVersion.SkipVersion = (string)result.Rows[0]["skipVersion"];
                        CurrentVersion.Links = dbHelper.Select("SELECT * FROM LinkTable").AsEnumerable().ToDictionary(v => v["name"].ToString(), t => t["url"].ToString());
                    }
                    catch (Exception ex)
                    {
                    }
                    sqliteConnection.Close();
                }
            }
        }
    }
}
