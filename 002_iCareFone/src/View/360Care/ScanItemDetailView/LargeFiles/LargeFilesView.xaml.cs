/*
 * Code-behind for the large-file list, sharing the LargeFiles view model with the progress screen.
 * It keeps three things in step: the DataGrid selection, the tri-state select-all checkbox in the
 * grid, and each item's IsSelected flag. Both delete buttons ask for confirmation, with singular
 * or plural wording chosen by SelectedCount. They then run the matching view-model command and
 * open the progress view. While the download info element is visible, Back and the grid are
 * disabled.
 */
using System;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using iCareFone.Manager;
using iCareFone.MessageBox;
using iCareFone.ViewModel;
using Tenorshare.UI.Command;
using Tenorshare.UI.Controls;
using static Tenorshare.UI.Navigation.LinkCommands;
using WebLogWrapper;

namespace iCareFone.View._360Care.ScanItemDetailView
{
    public partial class LargeFilesView : UserControl
    {
        public LargeFilesView()
        {
            InitializeComponent();
            this.DataContext = ViewModelLocator.GetInstance().LargeFiles;
            // Each visit shows the list with nothing selected, so no file stays selected unseen.
            foreach (var item in ViewModelLocator.GetInstance().LargeFiles.MediaInfoList)
            {
                item.IsSelected = false;
            }
        }

        private void btn_back_Click(object sender, RoutedEventArgs e)
        {
            NavigateLink.Execute("View/360Care/ScanView.xaml|_360CareMainFrame|RightReplace", null);
        }

        private void btn_BackAndDelete_Click(object sender, RoutedEventArgs e)
        {
            // Neither delete action does anything unless ViewModelLocator.IsRegisted() returns
            // true.
            if (!ViewModelLocator.IsRegisted())
                return;

            MessageDialogResult dr;
            // A SelectedCount of 2 or more gets the plural wording; 1 or 0 gets the singular.
            if (ViewModelLocator.GetInstance().LargeFiles.SelectedCount > 1)
                dr = MessageDialog.Show(Application.Current.MainWindow, MessageDialogType.QuestionWithYesNoTemplate, "Are you sure you want to backup and remove the selected items?");
            else
                dr = MessageDialog.Show(Application.Current.MainWindow, MessageDialogType.QuestionWithYesNoTemplate, "Are you sure you want to backup and remove the selected item?");
            if (MessageDialogResult.Yes != dr)
                return;

            // The command is executed first, and only then is the progress view opened with
            // LeftReplace.
            ViewModelLocator.GetInstance().LargeFiles.BackupAndDeleteMeidaCommand.Execute(null);
            NavigateLink.Execute("View/360Care/ScanItemDetailView/LargeFiles/LargeFilesBackupAndDeleteView.xaml|_360CareMainFrame|LeftReplace", null);            
        }

        private void cb_SelectedAll_Checked(object sender, RoutedEventArgs e)
        {
            // The as-cast yields null when the sender is not a CheckBox, and the handler then does
            // nothing.
            CheckBox cb_SelectedAll = sender as CheckBox;
            if (cb_SelectedAll == null)
                return;
            // IsChecked is a bool?, so only an explicit false clears the selection; both true and
            // the indeterminate null select all rows.
            if (cb_SelectedAll.IsChecked == false)
                DG_LargeFiles.UnselectAll();
            else
                DG_LargeFiles.SelectAll();
        }

        private void DG_LargeFiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The checkbox is looked up by name inside the grid's visual tree and can be missing,
            // so its state is only updated when found.
            CheckBox cb_SelectedAll = VisualTreeHelperEx.GetChildObject<CheckBox>(this.DG_LargeFiles, "cb_SelectedAll");
            if (cb_SelectedAll != null)
            {
                // With 5 rows, 2 selected gives null (indeterminate), 5 gives true and 0 gives
                // false. With an empty grid, 0 equals 0 and the result is true; the Loaded handler
                // requires at least one row first.
                if (DG_LargeFiles.SelectedItems.Count < DG_LargeFiles.Items.Count && DG_LargeFiles.SelectedItems.Count > 0)
                    cb_SelectedAll.IsChecked = null;
                else if (DG_LargeFiles.SelectedItems.Count == DG_LargeFiles.Items.Count)
                    cb_SelectedAll.IsChecked = true;
                else
                    cb_SelectedAll.IsChecked = false;
            }
            
            // Every flag is cleared before the selected rows are set. This makes IsSelected mirror
            // the grid exactly, so SelectedCount and the delete commands see the current
            // selection. The items are read through dynamic, so the property is resolved at run
            // time.
            foreach (dynamic i in DG_LargeFiles.Items)
            {
                i.IsSelected = false;
            }
            foreach (dynamic i in DG_LargeFiles.SelectedItems)
            {
                i.IsSelected = true;
            }
        }

        private void DG_LargeFiles_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any mouse-down that reaches this handler clears the whole grid selection, which in
            // turn resets the IsSelected flags through SelectionChanged.
            DG_LargeFiles.UnselectAll();
        }

        private void largeFilesView_Loaded(object sender, RoutedEventArgs e)
        {
          // This uses the same tri-state rule as SelectionChanged. Here the checkbox is only set
          // to true when the grid has at least one row.
          CheckBox  cb_SelectedAll = VisualTreeHelperEx.GetChildObject<CheckBox>(this.DG_LargeFiles, "cb_SelectedAll");
            if (cb_SelectedAll != null) {
                if (DG_LargeFiles.SelectedItems.Count < DG_LargeFiles.Items.Count && DG_LargeFiles.SelectedItems.Count > 0)
                    cb_SelectedAll.IsChecked = null;
                else if (DG_LargeFiles.SelectedItems.Count == DG_LargeFiles.Items.Count && DG_LargeFiles.Items.Count > 0)
                    cb_SelectedAll.IsChecked = true;                
                else
                    cb_SelectedAll.IsChecked = false;
            }
        }

        private void btn_OnlyDelete_Click(object sender, RoutedEventArgs e)
        {
            if (!ViewModelLocator.IsRegisted())
                return;

            MessageDialogResult dr;
            if (ViewModelLocator.GetInstance().LargeFiles.SelectedCount > 1)                
                dr = MessageDialog.Show(Application.Current.MainWindow, MessageDialogType.QuestionWithYesNoTemplate, "Are you sure you want to remove the selected items without backing up?");
            else
                dr = MessageDialog.Show(Application.Current.MainWindow, MessageDialogType.QuestionWithYesNoTemplate, "Are you sure you want to remove the selected item without backing up?"); 

            if (MessageDialogResult.Yes != dr)
                return;

            ViewModelLocator.GetInstance().LargeFiles.OnlyDeleteMeidaCommand.Execute(null);
            NavigateLink.Execute("View/360Care/ScanItemDetailView/LargeFiles/LargeFilesBackupAndDeleteView.xaml|_360CareMainFrame|LeftReplace", null);
        }

        private void DG_LargeFiles_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The command gets no parameter, so what is played is decided by the view model.
            ViewModelLocator.GetInstance().LargeFiles.PlayMediaCommand.Execute(null);
        }

        private void Downloading_info_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is the new IsVisible value boxed as bool. Back and the grid are disabled
            // while it is true and re-enabled when it turns false.
            if ((bool)e.NewValue)
            {
                this.btn_back.IsEnabled = false;
                this.DG_LargeFiles.IsEnabled = false;
            }
            else
            {
                this.btn_back.IsEnabled = true;
                this.DG_LargeFiles.IsEnabled = true;
            }
        }
    }
}
