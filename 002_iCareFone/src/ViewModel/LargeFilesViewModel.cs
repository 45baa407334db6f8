/*
 * Lists the large music and video files from the last scan and acts on the selected ones. Rows are
 * rebuilt from the scan manager's LargeFiles at construction and on each ScanCompleted. The two
 * delete commands share DeleteSelected and differ only in the backup folder they pass: a real path
 * or null. A delete runs on a background task under a cancellation token that StopBackupCommand
 * cancels. Its progress and its final result come back to the UI thread through DispatcherHelper.
 * Play first copies the file to the local temp folder and then opens it in a modal player.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using iCareFone.Manager;
using iCareFone.MessageBox;
using iCareFone.ViewModel.ScanItemDetailViewModel;
using Tenorshare.UI.Command;
using Tenorshare.Util.Helper;

namespace iCareFone.ViewModel
{
    /// <summary>
    /// The large music and video files that the last scan found: back up and delete, delete only,
    /// and play.
    /// </summary>
    public class LargeFilesViewModel : ViewModelBase
    {
        /// <summary>
        /// Replaced by each DeleteSelected run, so StopBackupCommand always cancels the latest run.
        /// </summary>
        private CancellationTokenSource backupSource;

        public LargeFilesViewModel()
        {
            MediaInfoList = new ObservableCollection<LargeFilesSelectedItem>();
            ScanAndCleanManager.GetInstance().ScanCompleted += (s, e) => DispatcherHelper.CheckBeginInvokeOnUI(Load);
            Load();
        }

        public ObservableCollection<LargeFilesSelectedItem> MediaInfoList { get; private set; }

        private int selectedCount;
        public int SelectedCount
        {
            get { return selectedCount; }
            private set { selectedCount = value; RaisePropertyChanged("SelectedCount"); }
        }

        private double backupProgress;
        public double BackupProgress
        {
            get { return backupProgress; }
            set { backupProgress = value; RaisePropertyChanged("BackupProgress"); }
        }

        private LargeFilesBackupState backupState;
        public LargeFilesBackupState BackupState
        {
            get { return backupState; }
            set { backupState = value; RaisePropertyChanged("BackupState"); }
        }

        /// <summary>
        /// True while a file to play is copied from the phone.
        /// </summary>
        private bool isDownloading;
        public bool IsDownloading
        {
            get { return isDownloading; }
            set { isDownloading = value; RaisePropertyChanged("IsDownloading"); }
        }

        /// <summary>
        /// Copies the selected files to LargeFilesBackupPath and deletes them on the phone.
        /// </summary>
        public RelayCommand BackupAndDeleteMeidaCommand
        {
            // The backup path is read when the command runs; OnlyDeleteMeidaCommand passes null
            // instead, and that is the only difference between the two.
            get { return new RelayCommand(p => DeleteSelected(FilesBackupManager.GetInstance().LargeFilesBackupPath)); }
        }

        public RelayCommand OnlyDeleteMeidaCommand
        {
            get { return new RelayCommand(p => DeleteSelected(null)); }
        }

        /// <summary>
        /// Stops a running delete before its next file.
        /// </summary>
        public RelayCommand StopBackupCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // Still null before the first delete has started, in which case stopping does
                    // nothing.
                    if (backupSource != null)
                    {
                        backupSource.Cancel();
                    }
                });
            }
        }

        /// <summary>
        /// Copies the selected file from the phone and plays it.
        /// </summary>
        public RelayCommand PlayMediaCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // Only the first selected row in list order is played, even when several are
                    // selected.
                    LargeFilesSelectedItem item = MediaInfoList.FirstOrDefault(i => i.IsSelected);
                    if (item == null)
                    {
                        return;
                    }
                    IsDownloading = true;
                    // The copy goes to the system temp folder; t.Result is the local path
                    // BackupFile returns, and that path is what gets played.
                    Task.Factory.StartNew(() => FilesBackupManager.GetInstance().BackupFile(item.Path, Path.GetTempPath())).ContinueWith(t =>
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            IsDownloading = false;
                            // IsDownloading is cleared first so the busy state ends even when the
                            // copy failed, in which case nothing is played.
                            if (t.Status == TaskStatus.RanToCompletion)
                            {
                                Play(t.Result);
                            }
                        }));
                });
            }
        }

        private static void Play(string path)
        {
            VideoPlayerDialog player = new VideoPlayerDialog();
            player.SetMediaUrl(path);
            // ShowDialog blocks the UI thread's caller until the player is closed.
            player.ShowDialog();
        }

        /// <summary>
        /// BackupProgress goes from 0 to 100 while the state is Deleting; the files deleted leave
        /// the list, and the state ends in Complete, stopped or not.
        /// </summary>
        private void DeleteSelected(string backupFolder)
        {
            // The selection is copied before the task starts, so ticking or unticking rows during
            // the run does not change which files are handled.
            List<LargeFilesSelectedItem> selected = MediaInfoList.Where(i => i.IsSelected).ToList();
            // The token is read from the new source here, so a later run's source cannot stop this
            // run.
            CancellationToken token = (backupSource = new CancellationTokenSource()).Token;
            BackupProgress = 0;
            BackupState = LargeFilesBackupState.Deleting;
            // The progress callback runs on the worker thread, so each value is sent to the UI
            // thread before it reaches the bound BackupProgress.
            Task.Factory.StartNew(() => FilesBackupManager.GetInstance().BackupAndDelete(selected.Select(i => i.Path).ToList(), backupFolder,
                value => DispatcherHelper.CheckBeginInvokeOnUI(() => BackupProgress = value), token)).ContinueWith(t =>
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    if (t.Status == TaskStatus.RanToCompletion)
                    {
                        // Only rows whose path is in the returned list are removed. For example,
                        // after stopping on the third of five files, the rows for the two files
                        // already done go and the other three stay. If the task faulted, no row is
                        // removed.
                        foreach (LargeFilesSelectedItem item in selected.Where(i => t.Result.Contains(i.Path)))
                        {
                            MediaInfoList.Remove(item);
                        }
                    }
                    UpdateSelectedCount(null, null);
                    // Progress is forced to 100 and the state to Complete whatever the outcome, so
                    // the view always leaves the Deleting state.
                    BackupProgress = 100;
                    BackupState = LargeFilesBackupState.Complete;
                }));
        }

        private void Load()
        {
            MediaInfoList.Clear();
            foreach (string path in ScanAndCleanManager.GetInstance().LargeFiles)
            {
                LargeFilesSelectedItem item = new LargeFilesSelectedItem()
                {
                    Path = path,
                    Name = Path.GetFileName(path),
                    Size = DeviceManager.GetInstance().CurrentDevice.GetFileSize(path),
                    TemplateType = ScanAndCleanManager.IsVideo(path) ? 0 : 1
                };
                item.ItemSelectChangedEvent += UpdateSelectedCount;
                MediaInfoList.Add(item);
            }
            UpdateSelectedCount(null, null);
        }

        private void UpdateSelectedCount(object sender, EventArgs e)
        {
            SelectedCount = MediaInfoList.Count(p => p.IsSelected);
        }
    }
}
