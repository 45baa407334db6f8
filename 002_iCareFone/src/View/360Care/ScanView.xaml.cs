/*
 * Code-behind for the scan page, bound to the shared Scan view model. Some item clicks log a
 * web-log event and move the 360Care frame to a detail page. Other item clicks run one of the view
 * model's clean commands. The back button returns to the connect page. The cancel button is
 * enabled on load and on rescan, and disabled once clicked.
 */
using iCareFone.Controls;
using iCareFone.Manager;
using iCareFone.MessageBox;
using iCareFone.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using Tenorshare.UI.Navigation;
using WebLogWrapper;

namespace iCareFone.View._360Care
{
    /// <summary>
    /// ScanView.xaml 的交互逻辑
    /// </summary>
    public partial class ScanView : UserControl
    {
        public ScanView()
        {
            InitializeComponent();
            this.DataContext = ViewModelLocator.GetInstance().Scan;
        }

        private void btn_back_Click(object sender, RoutedEventArgs e)
        {
            LinkCommands.NavigateLink.Execute("View/360Care/ConnectView.xaml|_360CareMainFrame|RightReplace", null);
        }

        private void Item_Large_Files_ItemClick(object sender, RoutedEventArgs e)
        {
            // Large files needs the driver first. While a download is needed, a modal dialog opens
            // and no navigation happens, so the user has to click the item again after the dialog
            // closes.
            if (DriverInstaller.DriverDownloader.GetInstance().IsNeedDownload())
            {
                DriverDownloadDialog downloadDialog = new DriverDownloadDialog();
                downloadDialog.Owner = Application.Current.MainWindow;
                downloadDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                downloadDialog.ShowDialog();
            }
            else
            {
                // The entrance event is logged before the page changes.
                iCareFone.Manager.WebLogHelper.WriteWebLog(UserOperation.IOS_LargeFile_Entrance_Landing);
                LinkCommands.NavigateLink.Execute("View/360Care/ScanItemDetailView/LargeFiles/LargeFilesView.xaml|_360CareMainFrame|LeftReplace", null);
            }
        }

        private void Item_Apps_ItemClick(object sender, RoutedEventArgs e)
        {
            iCareFone.Manager.WebLogHelper.WriteWebLog(UserOperation.IOS_UninstallApp_Entrance_Landing);
            LinkCommands.NavigateLink.Execute("View/360Care/ScanItemDetailView/AppsView.xaml|_360CareMainFrame|LeftReplace", null);
        }

        private void Item_Photos_ItemClick(object sender, RoutedEventArgs e)
        {
            iCareFone.Manager.WebLogHelper.WriteWebLog(UserOperation.IOS_ThumbClear_Entrance_Landing);
            LinkCommands.NavigateLink.Execute("View/360Care/ScanItemDetailView/PhotosView.xaml|_360CareMainFrame|LeftReplace", null);
        }

        private void Item_Private_Files_ItemClick(object sender, RoutedEventArgs e)
        {
            // A last-clean time before the cutoff, such as DateTime.MinValue, lets the clean run
            // without the registration check. Otherwise it runs only when IsRegisted is true, and
            // the click does nothing if it is not.
            if (iCareFone.Manager.ScanAndCleanManager.GetInstance().LastCleanJunkFileDateTime < new DateTime(2016, 1, 1))
            {
                ViewModelLocator.GetInstance().Scan.DeleteJunkFilesCommand.Execute(null);
            }
            else if (ViewModelLocator.IsRegisted())
            {
                ViewModelLocator.GetInstance().Scan.DeleteJunkFilesCommand.Execute(null);
            }

        }

        private void Item_Junk_Files_ItemClick(object sender, RoutedEventArgs e)
        {
            // Same gate as the private-files item, but it uses the temp-file timestamp and runs
            // DeleteTempFilesCommand.
            if (iCareFone.Manager.ScanAndCleanManager.GetInstance().LastCleanTempFileDateTime < new DateTime(2016, 1, 1))
            {
                ViewModelLocator.GetInstance().Scan.DeleteTempFilesCommand.Execute(null);
            }
            else if (ViewModelLocator.IsRegisted())
            {
                ViewModelLocator.GetInstance().Scan.DeleteTempFilesCommand.Execute(null);
            }
           
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            // Disabling stops a second cancel click; only rescan or reloading the page enables it
            // again.
            btn_cancel.IsEnabled = false;
        }

        private void btn_rescan_Click(object sender, RoutedEventArgs e)
        {
            btn_cancel.IsEnabled = true;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            btn_cancel.IsEnabled = true;
        }
    }
}
