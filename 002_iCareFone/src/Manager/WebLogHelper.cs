/*
 * Builds one usage-log record from the installed version's IDs and the current user's name, then
 * hands it to the shared web-log instance. The first call may trigger the version and user
 * database loads.
 */
using System;

namespace iCareFone.Manager
{
    public class WebLogHelper
    {
        public static void WriteWebLog(WebLogWrapper.UserOperation op_id)
        {
            WebLogWrapper.WebLogInfo webLogInfo = new WebLogWrapper.WebLogInfo();
            webLogInfo.Activity_ID = VersionManager.GetInstance().CurrentVersion.ActivityID;
            webLogInfo.Language_ID = 1033;
            webLogInfo.OP_ID = (int)op_id;
            webLogInfo.Product_ID = VersionManager.GetInstance().CurrentVersion.ProductID;
            // With no current user, the literal text "null" is sent, not a null reference.
            webLogInfo.Reg_Email = UserManager.GetInstance().CurrentUserInfo == null ? "null" : UserManager.GetInstance().CurrentUserInfo.Name;
            webLogInfo.Site_ID = VersionManager.GetInstance().CurrentVersion.SiteID;
            webLogInfo.Version = VersionManager.GetInstance().CurrentVersion.Version;
            webLogInfo.Version_ID = VersionManager.GetInstance().CurrentVersion.VersionID;
            WebLogWrapper.CWebLogWrapper.getInstance().AddUserLog(webLogInfo);
        }
    }
}
