/*
 * Shows the scanned app list from the shared Apps view model and lets the user uninstall one app
 * from its row, or every selected app at once, each after a yes/no question. Grid selection is
 * copied onto each item's IsSelected flag, which the bulk uninstall reads. The view model's
 * SelectedCount, announced through SelectedCountChangeEvent, switches the bulk button on or off. A
 * header check box mirrors the selection as none, some or all. While the uninstall info panel is
 * visible, the grid and buttons are locked.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using iCareFone.ViewModel;
using iCareFone.ViewModel.ScanItemDetailViewModel;
using static Tenorshare.UI.Navigation.LinkCommands;
using iCareFone.MessageBox;
using Tenorshare.Util.Helper;
using Tenorshare.Util;
using Tenorshare.UI.Controls;
namespace iCareFone.View._360Care.ScanItemDetailView
{
	/// <summary>
	/// AppsView.xaml 的交互逻辑
	/// </summary>
	public partial class AppsView : UserControl
	{
		public AppsView()
		{
			this.InitializeComponent();

			this.DataContext = ViewModelLocator.GetInstance().Apps;

            ViewModelLocator.GetInstance().Apps.SelectedCountChangeEvent += new AppsViewModel.SelectedCountChangedEventHandel(Apps_SelectedCountChangeEvent);
            // Each visit makes a new view, so this one lets go of the shared view model when it leaves.
            this.Unloaded += (sender, e) => ViewModelLocator.GetInstance().Apps.SelectedCountChangeEvent -= Apps_SelectedCountChangeEvent;
            // Each visit shows the list with nothing selected, so no app stays selected unseen.
            foreach (AppsSelectedItem item in ViewModelLocator.GetInstance().Apps.AppInfoList)
            {
                item.IsSelected = false;
            }
		}

        /// <summary>
        /// Runs whenever the view model reports a new selected count. Zero turns the bulk uninstall
        /// button off, and any other count turns it on.
        /// </summary>
        private void Apps_SelectedCountChangeEvent(object sender, EventArgs arg)
        {
            if (ViewModelLocator.GetInstance().Apps.SelectedCount == 0)
            {
                // The button change is queued through DispatcherHelper so it happens on the UI
                // thread, whichever thread raised the event.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    this.btn_uninstall.IsEnabled = false;
                });
            }
            else
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    this.btn_uninstall.IsEnabled = true;
                });
            }
        }

        /// <summary>
        /// 返回扫描界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_back_Click(object sender, RoutedEventArgs e)
        {
            // Swaps this page in _360CareMainFrame for ScanView. The link text holds target page,
            // frame name and transition, split by bars.
            NavigateLink.Execute("View/360Care/ScanView.xaml|_360CareMainFrame|RightReplace", null); 
        }

        private void DG_AppInfos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CheckBox checkbox = this.DG_AppInfos.GetChildObject<CheckBox>("CB_SelectedAll");
            if (checkbox != null)
            {
                // Header box state comes from the selection. Two of five rows selected gives null,
                // the partly checked look; five of five gives true; nothing selected, or an empty
                // grid, gives false.
                if (DG_AppInfos.SelectedItems.Count < DG_AppInfos.Items.Count 
                    && DG_AppInfos.SelectedItems.Count > 0)
                {
                    checkbox.IsChecked = null;
                }
                else if (DG_AppInfos.SelectedItems.Count == DG_AppInfos.Items.Count
                    && DG_AppInfos.SelectedItems.Count > 0)
                {
                    checkbox.IsChecked = true;
                }
                else
                {
                    checkbox.IsChecked = false;
                }
            }
            // Clears every item's flag and then sets it again for the selected rows, so after this
            // handler IsSelected matches the grid. The dynamic loop variable resolves IsSelected
            // at run time for whatever item type the grid holds.
            foreach(dynamic item in this.DG_AppInfos.Items)
            {
                item.IsSelected = false;
            }
            foreach (dynamic item in this.DG_AppInfos.SelectedItems)
            {
                item.IsSelected = true;
            }
        }

        private void PART_Uninstall_Click(object sender, RoutedEventArgs e)
        {
            // A null sender or a visible uninstall info panel ends the click with no effect.
            if (sender != null && !this.Content_Uninstall_info.IsVisible)//限制多次点击按钮
            {
                if (!ViewModelLocator.IsRegisted())
                {
                    return;
                }

                //删除相应条目信息
                dynamic rows = (sender as Button).DataContext;

                // The row's DataContext is the item itself. Its app name goes into the question,
                // and the same object is handed to UninstallAppCommand only when the answer is
                // Yes.
                dynamic result = MessageDialog.Show(Application.Current.MainWindow, MessageDialogType.QuestionWithYesNoTemplate, "Are you sure you want to remove " + rows.Info.AppName + " ?");
                if (result == MessageDialogResult.Yes)
                {
                    ViewModelLocator.GetInstance().Apps.UninstallAppCommand.Execute(rows);
                }
            }
            
        }

        /// <summary>
        /// Uninstalls the selected apps, after the same question as a row's button.
        /// </summary>
        private void btn_uninstall_Click(object sender, RoutedEventArgs e)
        {
            if (!ViewModelLocator.IsRegisted())
            {
                return;
            }

            // The question lists the app name of each item whose IsSelected flag is set, joined by
            // commas; two selected apps A and B give "A, B".
            string names = string.Join(", ", ViewModelLocator.GetInstance().Apps.AppInfoList.Where(i => i.IsSelected).Select(i => i.Info.AppName));
            if (MessageDialog.Show(Application.Current.MainWindow, MessageDialogType.QuestionWithYesNoTemplate, "Are you sure you want to remove " + names + " ?") == MessageDialogResult.Yes)
            {
                ViewModelLocator.GetInstance().Apps.UninstallSelectedAppsCommand.Execute(null);
            }
        }

        private void Content_Uninstall_info_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // While the info panel shows, the grid and all three controls are locked. When it
            // hides, only the grid and the back button come back, and the bulk uninstall button
            // waits for the next SelectedCountChangeEvent with a nonzero count.
            if ((bool)e.NewValue)
            {
                this.DG_AppInfos.IsEnabled = false;
                this.btn_uninstall.IsEnabled = false;
                this.btn_back.IsEnabled = false;
            }
            else
            {
                this.btn_back.IsEnabled = true;
                this.DG_AppInfos.IsEnabled = true;
            }
        }

        private void DG_AppInfos_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A mouse down on the grid clears the selection. The SelectionChanged that follows
            // clears the IsSelected flags and the header box.
            this.DG_AppInfos.UnselectAll();
        }

        private void CB_SelectedAll_Check(object sender, RoutedEventArgs e)
        {
            CheckBox checkbox = sender as CheckBox;
            if (checkbox != null)
            {
                // Selecting all raises SelectionChanged, which sets every flag and marks the
                // header box true.
                this.DG_AppInfos.SelectAll();
            }
        }

        private void CB_SelectedAll_UnChecked(object sender, RoutedEventArgs e)
        {
            CheckBox checkbox = sender as CheckBox;
            if (checkbox != null)
            {
                this.DG_AppInfos.UnselectAll();
            }
        }

        /// <summary>
        /// Sets the header box once the view is loaded, using the same none, some or all rule as
        /// the selection handler.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            CheckBox checkbox = this.DG_AppInfos.GetChildObject<CheckBox>("CB_SelectedAll");
            if (checkbox != null)
            {
                if (DG_AppInfos.SelectedItems.Count < DG_AppInfos.Items.Count 
                    && DG_AppInfos.SelectedItems.Count > 0)
                {
                    checkbox.IsChecked = null;
                }
                else if (DG_AppInfos.SelectedItems.Count == DG_AppInfos.Items.Count
                    && DG_AppInfos.SelectedItems.Count > 0)
                {
                    checkbox.IsChecked = true;
                }
                else
                {
                    checkbox.IsChecked = false;
                }
            }
        }
    }
}
