/*
 * Checks a remote version list for a newer build and reports the result through NewVersionEvent.
 * CheckNewVersion downloads the XML named by the installed version's versionFile link and treats
 * its last entry as the newest build. It compares that build with the installed and the skipped
 * build numbers. The event carries a merged Version when an update should be offered, and null in
 * every other case, including any failure. SkipVersion stores the newest build number from the
 * last check, so later checks stop offering it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Xml.Serialization;
using Tenorshare.Util;

namespace iCareFone.Manager
{
    public class UpgradeHelper
    {
        private static readonly object _lock = new object();
        private static UpgradeHelper instance = null;
        private Versions versionList = new Versions();
        public event NewVersionEventHandle NewVersionEvent;

        private UpgradeHelper() { }

        public static UpgradeHelper GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null) { instance = new UpgradeHelper(); }
                }
            }

            return instance;
        }

        public void SkipVersion()
        {
            // Uses the list from the most recent CheckNewVersion. Until a check has parsed a list,
            // VersionList is null and this call throws.
            VersionManager.GetInstance().SkipVersion(versionList.VersionList.Last().BuildNumber);
        }

        /// <summary>
        /// Build numbers compare part by part as numbers, so 1.10.0.0 is above 1.9.0.0. An empty
        /// or unreadable number ranks below every other.
        /// </summary>
        private static int CompareBuild(string a, string b)
        {
            System.Version va, vb;
            System.Version.TryParse(a, out va);
            System.Version.TryParse(b, out vb);
            return Comparer<System.Version>.Default.Compare(va, vb);
        }

        public void CheckNewVersion()
        {
            try
            {
                // A missing versionFile link, a bad URL, a timeout or an HTTP error throws here or
                // at GetResponse. The outer catch then reports null.
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(VersionManager.GetInstance().CurrentVersion.Links["versionFile"]);
                // The timeout is in milliseconds, so the request waits up to five seconds.
                httpWebRequest.Timeout = 5000;
                WebResponse httpWebResponse = httpWebRequest.GetResponse();
                using (Stream stream = httpWebResponse.GetResponseStream())
                {
                    try
                    {
                        versionList = DriverInstaller.XmlParser.DeserializeFromXml<Versions>(stream);
                        // The newest build is the file's last Version element, not the highest
                        // number, so the feed has to list builds oldest first. An empty list makes
                        // Last throw, and null is reported.
                        string buildNo = versionList.VersionList.Last().BuildNumber;
                        // An update is offered only if the newest build is above both the
                        // installed version and the skipped one.
                        if (CompareBuild(buildNo, VersionManager.GetInstance().CurrentVersion.Version) > 0)
                        {
                            if (CompareBuild(buildNo, VersionManager.GetInstance().CurrentVersion.SkipVersion) > 0)
                            {
                                if (NewVersionEvent != null)
                                {
                                    Version v = new Manager.Version() { BuildNumber = versionList.VersionList.Last().BuildNumber, BuildTime = versionList.VersionList.Last().BuildTime, Features = new List<string>() };
                                    List<iCareFone.Manager.Version> matchedVersions = versionList.VersionList.FindAll(p => CompareBuild(p.BuildNumber, VersionManager.GetInstance().CurrentVersion.Version) > 0);
                                    matchedVersions.ForEach(item =>
                                    {
                                        v.Features.AddRange(item.Features);
                                    });
                                    // The event runs on the thread that called CheckNewVersion,
                                    // with the singleton as sender.
                                    NewVersionEvent(instance, v);
                                }
                            }
                            else
                            {
                                // Reached when the newest build is the skipped one or below it, so
                                // nothing is offered.
                                if (NewVersionEvent != null)
                                {
                                    NewVersionEvent(instance, null);
                                }
                            }
                        }
                        else
                        {
                            if (NewVersionEvent != null)
                            {
                                NewVersionEvent(instance, null);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (NewVersionEvent != null)
                        {
                            NewVersionEvent(instance, null);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                if (NewVersionEvent != null)
                {
                    NewVersionEvent(instance, null);
                }
            }
        }
    }
}
