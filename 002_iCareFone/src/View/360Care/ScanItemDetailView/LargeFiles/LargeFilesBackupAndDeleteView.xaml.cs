/*
 * Code-behind for the screen shown while large files are backed up and removed, bound to the
 * shared LargeFiles view model. Back and Done send the user to the large-file list while
 * MediaInfoList still has entries, otherwise to the scan view. Back is ignored until the backup
 * progress is complete. Stop asks for confirmation before calling StopBackupCommand. The other
 * handlers log a share event and open a link, or open the backup folder in Explorer.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using iCareFone.ViewModel;
using System.Diagnostics;
using iCareFone.Manager;
using Tenorshare.UI.Command;
using static Tenorshare.UI.Navigation.LinkCommands;
using iCareFone.MessageBox;
using Tenorshare.UI.Controls;
using WebLogWrapper;

namespace iCareFone.View._360Care.ScanItemDetailView
{
    /// <summary>
    /// LargeFilesBackupAndDeleteView.xaml 的交互逻辑
    /// </summary>
    public partial class LargeFilesBackupAndDeleteView : UserControl
    {
        public LargeFilesBackupAndDeleteView()
        {
            InitializeComponent();
            this.DataContext = ViewModelLocator.GetInstance().LargeFiles;
        }

        private void btn_back_Click(object sender, RoutedEventArgs e)
        {
            // Back does nothing while progress is below 99.99, so 50.0 returns here and 99.995
            // goes on to navigate.
            if (ViewModelLocator.GetInstance().LargeFiles.BackupProgress < 99.99)
            {

                return;
            }

            // Files left in the list mean the user returns to it; an empty list returns to the
            // scan view instead.
            if (ViewModelLocator.GetInstance().LargeFiles.MediaInfoList.Count != 0)
            {
                NavigateLink.Execute("View/360Care/ScanItemDetailView/LargeFiles/LargeFilesView.xaml|_360CareMainFrame|RightReplace", null); 
                return;
            }

            NavigateLink.Execute("View/360Care/ScanView.xaml|_360CareMainFrame|RightReplace", null);
        }

        private void Button_Share_Click(object sender, RoutedEventArgs e)
        {
            WebLogHelper.WriteWebLog(UserOperation.LargeFilesFacebook);
            VersionManager versionManager = VersionManager.GetInstance();
            Process.Start(versionManager.CurrentVersion.Links["facebook"]);
        }

        private void Delete_Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // Explorer is started with the large-file backup path as its argument, showing where
            // the backed-up files were written.
            Process.Start("explorer.exe ", FilesBackupManager.GetInstance().LargeFilesBackupPath);
        }

        private void Stop_Button_Click(object sender, RoutedEventArgs e)
        {
            // Only a Yes answer stops the backup; No or any other result leaves it running.
            var dr = MessageDialog.Show(Application.Current.MainWindow, MessageDialogType.QuestionWithYesNoTemplate, "Are you sure you want to exit?");
            if (MessageDialogResult.Yes != dr)
                return;

            //cancel
            ViewModelLocator.GetInstance().LargeFiles.StopBackupCommand.Execute(null);            
        }
        private void Button_Done_Click(object sender, RoutedEventArgs e)
        {
            // Unlike Back, Done has no progress check.
            if (ViewModelLocator.GetInstance().LargeFiles.MediaInfoList.Count != 0)
            {
                NavigateLink.Execute("View/360Care/ScanItemDetailView/LargeFiles/LargeFilesView.xaml|_360CareMainFrame|RightReplace", null);
                return;
            }

            NavigateLink.Execute("View/360Care/ScanView.xaml|_360CareMainFrame|RightReplace", null);
        }



    }
}
