/*
 * Supplies about-screen data for the main window: the theme accents, plus the current version's
 * number, build date and product link. All of it is read once in the constructor; later changes to
 * those sources are not seen unless the properties are set again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tenorshare.Util;
using iCareFone.Manager;
using Tenorshare.UI.Command;
using System.Windows;

namespace iCareFone.ViewModel
{
    public class MainViewModel : ViewModelBase
    {
        private List<iCareFoneAccent> accentList = new List<iCareFoneAccent>();

        public List<iCareFoneAccent> AccentList
        {
            get { return accentList; }
            set { accentList = value; RaisePropertyChanged("AccentList"); }
        }

        private string buildDate;

        public string BuildDate
        {
            get { return buildDate; }
            set { buildDate = value; RaisePropertyChanged("BuildDate"); }
        }

        private string softVersion;

        public string SoftVersion
        {
            get { return softVersion; }
            set { softVersion = value; RaisePropertyChanged("SoftVersion"); }
        }

        private string productUrl;

        public string ProductUrl
        {
            get { return productUrl; }
            set { productUrl = value; RaisePropertyChanged("ProductUrl"); }
        }

        public MainViewModel()
        {
            // ToList copies the accents into a new list, so the property holds a snapshot taken at
            // construction.
            AccentList = ThemeManager.Accents.ToList();
            SoftVersion = VersionManager.GetInstance().CurrentVersion.Version;
            // LCID 1033 is English (United States), so the build date is formatted in that culture
            // whatever the system language.
            BuildDate = Common.GetParticularLanguageDateTimeString(new System.Globalization.CultureInfo(1033),VersionManager.GetInstance().CurrentVersion.BuildTime);
            ProductUrl = VersionManager.GetInstance().CurrentVersion.Links["product"];
        }
        
    }



}
