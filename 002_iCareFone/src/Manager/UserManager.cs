/*
 * Holds the current user record for the process, backed by the User table of a SQLite database
 * file in the application's base folder. The single instance loads the table when it is created
 * and takes the first row marked effective as the current user. The Set methods change only the
 * in-memory user, while AddUser and UpdateUser write to the table without touching it. Each
 * database call opens and closes its own connection. Query errors are swallowed, but a failure to
 * open the connection passes to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using Tenorshare.Util.SQLite;

namespace iCareFone.Manager
{
    public class UserManager
    {
        private static readonly object _lock = new object();
        private static UserManager instance = null;
        /// <summary>
        /// Every row read by the last load; only the first effective one is used.
        /// </summary>
        private List<UserInfo> userInfos = new List<UserInfo>();
        public UserInfo CurrentUserInfo
        {
            get
            {
                return currentUserInfo;
            }
        }
        /// <summary>
        /// Starts as an empty UserInfo. A successful load replaces it, with null when no row is
        /// effective.
        /// </summary>
        private UserInfo currentUserInfo = new UserInfo();

        private UserManager()
        {
            // The constructor runs the first load. If the database cannot be opened, GetInstance
            // throws and the instance stays null, so the next call tries again.
            GetCurrentUserInfo();
        }

        public static UserManager GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null) { instance = new UserManager(); }
                }
            }

            return instance;
        }

        public UserInfo GetCurrentUserInfo()
        {
            using (SQLiteConnection sqliteConnection = new SQLiteConnection("Data Source = " + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "iCareFone.db")))
            {
                using (SQLiteCommand dbCommand = new SQLiteCommand())
                {
                    sqliteConnection.Open();
                    dbCommand.Connection = sqliteConnection;
                    SQLiteHelper dbHelper = new SQLiteHelper(dbCommand);

                    try
                    {
                        // A query or conversion error keeps the previous list and current user. If
                        // no row is effective, FirstOrDefault sets the current user to null.
                        DataTable result = dbHelper.Select("SELECT * FROM User");
                        userInfos = Tenorshare.Util.TypeConverter.DataTableToList<UserInfo>(result);
                        //若user列表中存在至少一个有效用户，则认当前用户为有效的
                        currentUserInfo = userInfos.FirstOrDefault(p => p.Effective);
                    }
                    catch(Exception ex)
                    {
                    }
                    sqliteConnection.Close();
                }
            }

            return CurrentUserInfo;
        }

        /// <summary>
        /// A null user and a non-effective user both count as not effective.
        /// </summary>
        public bool IsCurrentUserEffective()
        {
            if (CurrentUserInfo != null && CurrentUserInfo.Effective)
            {
                return true;
            }else
            return false;
        }

        /// <summary>
        /// Replaces the current user with a new object, in memory only. Nothing reaches the
        /// database, and references taken earlier through CurrentUserInfo keep the old values.
        /// </summary>
        public void SetCurrentUserInfo(string name, string code, bool effective, int userLevel, int limitCount, string registerTime, int limitTime)
        {
            this.currentUserInfo = new UserInfo();
            this.currentUserInfo.Code = code;
            this.currentUserInfo.Effective = effective;
            this.currentUserInfo.Level = userLevel;
            this.currentUserInfo.LimitCount = limitCount;
            this.currentUserInfo.Name = name;
            this.currentUserInfo.RegisterTime = registerTime;
            this.currentUserInfo.LimitTime = limitTime;
        }

        public void SetUserInvalid()
        {
            // Changes the shared current object, so references taken earlier see the change too.
            // Nothing is saved. This needs a current user; with null it throws.
            this.currentUserInfo.Effective = false;
        }

        /// <summary>
        /// Inserts one row with seven columns through the helper. Duplicates are not checked here,
        /// and insert errors are swallowed, so the caller cannot tell whether the row was written.
        /// </summary>
        public void AddUser(UserInfo info)
        {
            using (SQLiteConnection sqliteConnection = new SQLiteConnection("Data Source = " + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "iCareFone.db")))
            {
                using (SQLiteCommand dbCommand = new SQLiteCommand())
                {
                    sqliteConnection.Open();
                    dbCommand.Connection = sqliteConnection;
                    SQLiteHelper dbHelper = new SQLiteHelper(dbCommand);
                    try
                    {
                        Dictionary<string, object> fieldList = new Dictionary<string, object>();
                        fieldList.Add("name", info.Name);
                        fieldList.Add("code", info.Code);
                        fieldList.Add("level", info.Level);
                        fieldList.Add("registerTime", info.RegisterTime);
                        fieldList.Add("effective", info.Effective);
                        fieldList.Add("limitTime", info.LimitTime);
                        fieldList.Add("limitCount", info.LimitCount);
                        dbHelper.Insert("User", fieldList);
                    }
                    catch (Exception ex)
                    {
                    }
                    sqliteConnection.Close();
                }
            }
        }

        public void UpdateUser(UserInfo info)
        {
            using (SQLiteConnection sqliteConnection = new SQLiteConnection("Data Source = " + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "iCareFone.db")))
            {
                using (SQLiteCommand dbCommand = new SQLiteCommand())
                {
                    sqliteConnection.Open();
                    dbCommand.Connection = sqliteConnection;
                    try
                    {
                        StringBuilder s = new StringBuilder();
                        // The statement has no WHERE clause, so it writes these values into every
                        // row of the User table.
                        s.Append("UPDATE User SET ");
                        s.Append("name = @name,");
                        s.Append("code = @code,");
                        s.Append("level = @level,");
                        s.Append("registerTime = @registerTime,");
                        s.Append("effective = @effective,");
                        s.Append("limitTime = @limitTime,");
                        s.Append("limitCount = @limitCount");
                        dbCommand.CommandText = s.ToString();
                        // Values go in as parameters, so quotes in a name or code do not change
                        // the SQL.
                        dbCommand.Parameters.AddWithValue("@name", info.Name);
                        dbCommand.Parameters.AddWithValue("@code", info.Code);
                        dbCommand.Parameters.AddWithValue("@level", info.Level);
                        dbCommand.Parameters.AddWithValue("@registerTime", info.RegisterTime);
                        dbCommand.Parameters.AddWithValue("@effective", info.Effective);
                        dbCommand.Parameters.AddWithValue("@limitTime", info.LimitTime);
                        dbCommand.Parameters.AddWithValue("@limitCount", info.LimitCount);
                        dbCommand.ExecuteNonQuery();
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
