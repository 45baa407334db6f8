/*
 * Presents the apps from the last scan as selectable rows and uninstalls them on the phone. The
 * rows are rebuilt from the scan manager's Apps list at construction and again on each
 * ScanCompleted. Any row selection change recounts SelectedCount, which also raises
 * SelectedCountChangeEvent. An uninstall runs on a background task, and its continuation returns
 * to the UI thread to drop the row and move on. Batch uninstall chains these calls one app at a
 * time rather than running them together.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using iCareFone.Manager;
using iCareFone.ViewModel.ScanItemDetailViewModel;
using Tenorshare.UI.Command;
using Tenorshare.Util.Helper;

namespace iCareFone.ViewModel
{
    /// <summary>
    /// The apps that the last scan found, and their uninstall.
    /// </summary>
    public class AppsViewModel : ViewModelBase
    {
        public delegate void SelectedCountChangedEventHandel(object sender, EventArgs arg);

        public event SelectedCountChangedEventHandel SelectedCountChangeEvent;

        public AppsViewModel()
        {
            AppInfoList = new ObservableCollection<AppsSelectedItem>();
            // ScanCompleted can fire on the scanning thread, so Load is sent to the UI thread
            // because it changes an ObservableCollection bound to the view.
            ScanAndCleanManager.GetInstance().ScanCompleted += (s, e) => DispatcherHelper.CheckBeginInvokeOnUI(Load);
            Load();
        }

        public ObservableCollection<AppsSelectedItem> AppInfoList { get; private set; }

        private int selectedCount;
        public int SelectedCount
        {
            get { return selectedCount; }
            private set
            {
                // The value is stored and both notifications fire on every set, even when the
                // count has not changed.
                selectedCount = value;
                RaisePropertyChanged("SelectedCount");
                if (SelectedCountChangeEvent != null)
                {
                    SelectedCountChangeEvent(this, EventArgs.Empty);
                }
            }
        }

        private bool isUninstalling;
        public bool IsUninstalling
        {
            get { return isUninstalling; }
            set { isUninstalling = value; RaisePropertyChanged("IsUninstalling"); }
        }

        private string uninstallAppName;
        public string UninstallAppName
        {
            get { return uninstallAppName; }
            set { uninstallAppName = value; RaisePropertyChanged("UninstallAppName"); }
        }

        private int uninstallIndex;
        public int UninstallIndex
        {
            get { return uninstallIndex; }
            set { uninstallIndex = value; RaisePropertyChanged("UninstallIndex"); }
        }

        private int uninstallTotal;
        public int UninstallTotal
        {
            get { return uninstallTotal; }
            set { uninstallTotal = value; RaisePropertyChanged("UninstallTotal"); }
        }

        /// <summary>
        /// Uninstalls the app of the given row on the phone and removes the row. While it runs,
        /// IsUninstalling is set with the app's name, its place in the list and the list's length.
        /// </summary>
        public RelayCommand UninstallAppCommand
        {
            get
            {
                // A new command object is built each time the property is read.
                return new RelayCommand(p =>
                {
                    AppsSelectedItem row = (AppsSelectedItem)p;
                    // The place shown is 1-based. For example, the third of five rows gives 3 and
                    // 5. A single uninstall ends by just clearing IsUninstalling.
                    Uninstall(row, AppInfoList.IndexOf(row) + 1, AppInfoList.Count, () => IsUninstalling = false);
                });
            }
        }

        /// <summary>
        /// Uninstalls the selected apps one after another as UninstallAppCommand does, each shown
        /// with its place among them and their number.
        /// </summary>
        public RelayCommand UninstallSelectedAppsCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    List<AppsSelectedItem> chosen = AppInfoList.Where(i => i.IsSelected).ToList();
                    // It is assigned null first so that the lambda below can call itself by name
                    // to start the next app.
                    Action<int> uninstallFrom = null;
                    uninstallFrom = index =>
                    {
                        // Reaching the end clears IsUninstalling. With nothing selected this
                        // happens at once, and IsUninstalling is never set to true.
                        if (index == chosen.Count)
                        {
                            IsUninstalling = false;
                            return;
                        }
                        // The next app starts from the previous one's continuation whether or not
                        // it succeeded. For example, with three chosen apps where the second
                        // fails, the first and third rows are removed and the second stays.
                        Uninstall(chosen[index], index + 1, chosen.Count, () => uninstallFrom(index + 1));
                    };
                    uninstallFrom(0);
                });
            }
        }

        private void Uninstall(AppsSelectedItem row, int place, int total, Action next)
        {
            UninstallAppName = row.Info.AppName;
            UninstallIndex = place;
            UninstallTotal = total;
            IsUninstalling = true;
            // An exception from UninstallApp faults the task, but the continuation still runs, so
            // next is called on success and failure alike.
            Task.Factory.StartNew(() => DeviceManager.GetInstance().CurrentDevice.UninstallApp(row.Info)).ContinueWith(t =>
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // The row only leaves the list when the uninstall finished without an
                    // exception; the count is then recomputed because a selected row may have
                    // gone.
                    if (t.Status == TaskStatus.RanToCompletion)
                    {
                        AppInfoList.Remove(row);
                        UpdateSelectedCount(null, null);
                    }
                    next();
                }));
        }

        private void Load()
        {
            // Rows are built fresh from the scan result, so earlier selections are not carried
            // over.
            AppInfoList.Clear();
            foreach (DeviceService.AppInfo app in ScanAndCleanManager.GetInstance().Apps)
            {
                AppsSelectedItem item = new AppsSelectedItem() { Info = app };
                item.ItemSelectChangedEvent += UpdateSelectedCount;
                AppInfoList.Add(item);
            }
            UpdateSelectedCount(null, null);
        }

        private void UpdateSelectedCount(object sender, EventArgs e)
        {
            // Counts over the whole list each time instead of keeping a running total, so removed
            // rows can never leave the count out of step.
            SelectedCount = AppInfoList.Count(p => p.IsSelected);
        }
    }
}
