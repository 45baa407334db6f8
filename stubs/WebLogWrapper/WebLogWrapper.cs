// Stand-in for the WebLogWrapper library, the usage-log and licence service: usage events are
// appended to a local log file, and the licence server always refuses.
using System;
using System.IO;

namespace WebLogWrapper
{
    public enum UserOperation
    {
        AppStartup = 1,
        AppExit,
        AppInstalled,
        RegVisitStore,
        VisitFaceBook,
        IOS_LargeFile_Entrance_Landing,
        IOS_UninstallApp_Entrance_Landing,
        IOS_ThumbClear_Entrance_Landing,
        CleanerPhotoDelete,
        LargeFilesFacebook,
        Clean360FacebookClick
    }

    public enum RegistrationState
    {
        Unknown,
        NotRegister,
        InvalidKey,
        NotPurchaseAd,
        Timeout,
        RegistrationSucceed,
        ShowRegistrationDialog,
        Error
    }

    public class WebLogInfo
    {
        public int Activity_ID { get; set; }
        public int Language_ID { get; set; }
        public int OP_ID { get; set; }
        public int Product_ID { get; set; }
        public string Reg_Email { get; set; }
        public int Site_ID { get; set; }
        public string Version { get; set; }
        public int Version_ID { get; set; }
    }

    public class CWebLogWrapper
    {
        private static readonly CWebLogWrapper instance = new CWebLogWrapper();
        private readonly object fileLock = new object();

        public static CWebLogWrapper getInstance()
        {
            return instance;
        }

        /// <summary>
        /// One line per event in WebLog.log beside the program.
        /// </summary>
        public void AddUserLog(WebLogInfo info)
        {
            string line = string.Join("\t", DateTime.Now.ToString("s"), info.OP_ID, info.Product_ID, info.Site_ID,
                info.Activity_ID, info.Version_ID, info.Version, info.Language_ID, info.Reg_Email);
            lock (fileLock)
            {
                File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WebLog.log"), line + Environment.NewLine);
            }
        }

        /// <summary>
        /// The licence server's check of an email and a registration code. This stand-in reaches
        /// no server and refuses every pair.
        /// </summary>
        public RegistrationState CheckRegistration(int productID, string email, string code)
        {
            return RegistrationState.InvalidKey;
        }
    }
}
