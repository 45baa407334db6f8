/*
 * Code-behind for the photo compress and delete results view, bound to the shared Photos view
 * model. Its handlers read that same instance: Back and Done leave the view only once an operation
 * has completed, and Stop asks it to halt cleaning. Share logs a click and opens a configured
 * link. The two hyperlinks open Explorer at the folders supplied by FilesBackupManager.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using iCareFone.Manager;
using Tenorshare.UI.Controls;
using Tenorshare.UI.Navigation;
using iCareFone.ViewModel;
using iCareFone.View._360Care;
using WebLogWrapper;
using ScanItemDetailViewModel = iCareFone.ViewModel.ScanItemDetailViewModel;

namespace iCareFone.View._360Care.ScanItemDetailView.Photo
{
    /// <summary>
    /// BackupAndCompressPhotoView.xaml 的交互逻辑
    /// </summary>
    public partial class BackupAndCompressPhotoView : UserControl
    {
        public BackupAndCompressPhotoView()
        {
            InitializeComponent();
            // The handlers below read this same Photos instance, so the bindings and the button
            // logic see one shared ViewType.
            this.DataContext = ViewModelLocator.GetInstance().Photos;
        }


        #region Events

        private void btn_back_Click(object sender, RoutedEventArgs e)
        {
            // While compressing, deleting or cancelling, Back does nothing; only CompressComplete
            // and DeleteComplete navigate away.
            if (ViewModelLocator.GetInstance().Photos.ViewType == ScanItemDetailViewModel.CompressAndDeleteViewType.CompressComplete || ViewModelLocator.GetInstance().Photos.ViewType == ScanItemDetailViewModel.CompressAndDeleteViewType.DeleteComplete)
            {
                LinkCommands.NavigateLink.Execute("View/360Care/ScanItemDetailView/PhotosView.xaml|_360CareMainFrame|RightReplace", null);
            }
        }

        private void Button_Done_Click(object sender, RoutedEventArgs e)
        {
            // Null arguments are harmless because btn_back_Click never reads sender or e.
            btn_back_Click(null, null);
        }


        private void Button_Share_Click(object sender, RoutedEventArgs e)
        {
            WebLogHelper.WriteWebLog(UserOperation.Clean360FacebookClick);
            // The URL comes from the current version's Links entry keyed "facebook" and opens with
            // the shell's default handler.
            Process.Start(VersionManager.GetInstance().CurrentVersion.Links["facebook"]);
        }

        private void Delete_Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // Passes the path as Explorer's argument, so Explorer opens at that location.
            Process.Start("explorer.exe ", FilesBackupManager.GetInstance().DeletePhotosPath);
        }
        private void Compress_Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("explorer.exe ", FilesBackupManager.GetInstance().CompressPhotosPath);
        }

        private void Button_Stop_Click(object sender, RoutedEventArgs e)
        {
            // The callback is empty, so this handler does nothing further after the check-and-stop
            // finishes.
            ViewModelLocator.GetInstance().Photos.CheckAndStopClean(() =>
            {
            });
        }

        #endregion
    }
}
