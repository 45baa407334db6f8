/*
 * Shows a progress dialog that downloads a driver package and then extracts it, closing itself
 * once extraction is nearly finished. The constructor subscribes to events on the shared
 * DriverDownloader and ExtractDriver instances. DriverDownloadDialog_Loaded starts the transfer,
 * and DriverDownloadDialog_UnLoaded stops it and removes every subscription. One bar covers both
 * phases: download progress fills 0 to 80 and extraction progress fills 80 to 100. The
 * download-completed event is what starts extraction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Tenorshare.UI.Controls;
using Tenorshare.UI.Command;
using DriverInstaller;
using Tenorshare.Util.Helper;

namespace iCareFone.MessageBox
{
    public partial class DriverDownloadDialog : MetroWindow
    {
        
        public DriverDownloadDialog()
        {
            InitializeComponent();

            // The downloader and extractor are shared singletons, and this dialog subscribes to
            // their events until it closes. Every handler that touches controls goes through
            // CheckBeginInvokeOnUI so the update runs on the UI thread.
            DriverDownloader.GetInstance().DownloadStarted += new Toqe.Downloader.Business.Contract.Events.DownloadDelegates.DownloadStartedHandler(DriverDownloadDialog_DownloadStarted);
            DriverDownloader.GetInstance().ProgressChangedEvent += new DriverInstaller.ProgressChangeEventHandle(DriverDownloadDialog_ProgressChangedEvent);
            DriverDownloader.GetInstance().DownloadCompleted += new Toqe.Downloader.Business.Contract.Events.DownloadDelegates.DownloadCompletedHandler(DriverDownloadDialog_DownloadCompleted);
            ExtractDriver.GetInstance().ExtractProgressEvent += new DriverInstaller.ExtractProgressEventHandel(DriverDownloadDialog_ExtractProgressEvent);
            ExtractDriver.GetInstance().ExtractCompleteEvent += new DriverInstaller.ExtractCompleteEventHandel(DriverDownloadDialog_ExtractCompleteEvent);
            // Parents the dialog to the application's main window.
            this.Owner = App.Current.MainWindow;
        }

        void DriverDownloadDialog_DownloadStarted(Toqe.Downloader.Business.Contract.Events.DownloadStartedEventArgs args)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // Switches the bar to determinate mode once bytes start arriving, so the
                // percentage updates below are drawn as a filled bar.
                this.progressbar.IsIndeterminate = false;
            });
        }

        void DriverDownloadDialog_ExtractCompleteEvent(EventArgs args)
        {
            
        }

        void DriverDownloadDialog_ExtractProgressEvent(ExtractProgressEventArgs args)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // Extraction maps its 0 to 100 onto the last fifth of the bar. For example, 50
                // becomes 50 * 0.2 + 80 = 90, and the text shows 90.0 percent because P1 formats
                // 0.9 with one decimal.
                progressbar.Value = (args.Value * 0.2 + 80);
                tb_Progress.Text = string.Format("{0:P1}",(args.Value * 0.2 + 80) / 100);
                // The dialog closes itself once the bar passes 99, which means extraction above 95
                // (0.2 * 96 + 80 = 99.2).
                if (progressbar.Value > 99)
                {
                    this.Close();
                }
            });
            Console.WriteLine(args.Value);
        }

        void DriverDownloadDialog_DownloadCompleted(Toqe.Downloader.Business.Contract.Events.DownloadEventArgs args)
        {
            // This handler does not marshal to the UI thread. It only passes the path the
            // downloader reports to the extractor, whose progress events then drive the rest of
            // the bar.
            ExtractDriver.GetInstance().Extract(DriverDownloader.GetInstance().GetDownloadPath());
        }

        void DriverDownloadDialog_ProgressChangedEvent(DownloadProgressEventArgs arg)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // Download progress fills only the first 80 percent of the bar. For example, 50
                // becomes 40, shown as 40.0 percent.
                progressbar.Value = arg.Value * 0.8;
                tb_Progress.Text = string.Format("{0:P1}",(arg.Value * 0.8) / 100);
            });
        }

        private void iCareFoneMessageDialog_Loaded(object sender, RoutedEventArgs e)
        {
            
            // Caps the window at 600 by 240 once it has loaded.
            this.MaxWidth = 600;
            this.MaxHeight = 240;
        }

        private void DriverDownloadDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The download starts when the window loads. Unloading stops it, so closing the dialog
            // stops the transfer and lets go of the shared downloader's and extractor's events.
            DriverDownloader.GetInstance().StartDownload();
        }

        private void DriverDownloadDialog_UnLoaded(object sender, RoutedEventArgs e)
        {
            // Handlers are removed as method groups, which match the delegates added in the
            // constructor because they have the same target and method.
            DriverDownloader.GetInstance().StopDownload();
            DriverDownloader.GetInstance().DownloadStarted -= DriverDownloadDialog_DownloadStarted;
            DriverDownloader.GetInstance().ProgressChangedEvent -= DriverDownloadDialog_ProgressChangedEvent;
            DriverDownloader.GetInstance().DownloadCompleted -= DriverDownloadDialog_DownloadCompleted;
            ExtractDriver.GetInstance().ExtractProgressEvent -= DriverDownloadDialog_ExtractProgressEvent;
            ExtractDriver.GetInstance().ExtractCompleteEvent -= DriverDownloadDialog_ExtractCompleteEvent;
        }
    }
}
