using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using iCareFone.Manager;
using Tenorshare.UI.Command;
using Tenorshare.Util.Helper;

namespace iCareFone.ViewModel
{
    /// <summary>
    /// The upgrade flyout: the version check, and the download and start of the new build's
    /// installer from the LinkTable link "download".
    /// </summary>
    public class UpgradeViewModel : ViewModelBase
    {
        private WebClient client;

        public UpgradeViewModel()
        {
            UpgradeHelper.GetInstance().NewVersionEvent += (sender, version) => DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                NewVersion = version;
                Mode = version == null ? UpgradeMode.None : UpgradeMode.New;
            });
        }

        private UpgradeMode mode;
        public UpgradeMode Mode
        {
            get { return mode; }
            set { mode = value; RaisePropertyChanged("Mode"); }
        }

        /// <summary>
        /// The newest build and the features of every build newer than this one.
        /// </summary>
        private Manager.Version newVersion;
        public Manager.Version NewVersion
        {
            get { return newVersion; }
            set { newVersion = value; RaisePropertyChanged("NewVersion"); }
        }

        private double downloadProgress;
        public double DownloadProgress
        {
            get { return downloadProgress; }
            set { downloadProgress = value; RaisePropertyChanged("DownloadProgress"); }
        }

        /// <summary>
        /// Mode Checking, then New or None.
        /// </summary>
        public RelayCommand CheckCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    Mode = UpgradeMode.Checking;
                    Task.Factory.StartNew(() => UpgradeHelper.GetInstance().CheckNewVersion());
                });
            }
        }

        /// <summary>
        /// Mode Download while the installer downloads with DownloadProgress 0 to 100, then Mode
        /// Upgrade as the installer starts. A stopped or failed download goes back to New.
        /// </summary>
        public RelayCommand InstallCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    Uri address = new Uri(VersionManager.GetInstance().CurrentVersion.Links["download"]);
                    string installer = Path.Combine(Path.GetTempPath(), Path.GetFileName(address.LocalPath));
                    DownloadProgress = 0;
                    Mode = UpgradeMode.Download;
                    client = new WebClient();
                    client.DownloadProgressChanged += (s, e) => DispatcherHelper.CheckBeginInvokeOnUI(() => DownloadProgress = e.ProgressPercentage);
                    client.DownloadFileCompleted += (s, e) => DispatcherHelper.CheckBeginInvokeOnUI(() => Installed(installer, e));
                    client.DownloadFileAsync(address, installer);
                });
            }
        }

        public RelayCommand StopCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    if (client != null)
                    {
                        client.CancelAsync();
                    }
                });
            }
        }

        private void Installed(string installer, AsyncCompletedEventArgs e)
        {
            if (e.Cancelled || e.Error != null)
            {
                Mode = UpgradeMode.New;
                return;
            }
            Mode = UpgradeMode.Upgrade;
            Process.Start(installer);
        }
    }
}
