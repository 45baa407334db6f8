/*
 * Presents the photos from the last scan, with thumbnails, backup-and-delete, and JPEG compression
 * with a before-and-after preview. Rows are rebuilt from the scan manager's Photos at construction
 * and on each ScanCompleted. Thumbnails and previews work on local copies placed under a temp
 * folder. Delete and compress both go through RunClean, which runs one background task at a time
 * under cleanSource. That task's continuation updates the rows and ViewType back on the UI thread.
 * CheckAndStopClean lets a caller cancel that task and wait for it before moving on. The previews
 * walk the compressible rows by compressIndex, which GetNext and GetPrevious move and GetCurrent
 * keeps inside the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using iCareFone.Manager;
using iCareFone.ViewModel.ScanItemDetailViewModel;
using Tenorshare.UI.Command;
using Tenorshare.Util.Helper;

namespace iCareFone.ViewModel
{
    /// <summary>
    /// The photos that the last scan found: thumbnails, back up and delete, and compress with a
    /// before and after preview. JPEG photos can be compressed.
    /// </summary>
    public class PhotosViewModel : ViewModelBase
    {
        /// <summary>
        /// One shared folder under the system temp path holds the thumbnail and preview copies.
        /// </summary>
        private static readonly string PreviewFolder = Path.Combine(Path.GetTempPath(), "iCareFone Cleaner");
        /// <summary>
        /// Marks items whose thumbnail load has started, so repeated requests for the same row
        /// start only one download. Entries are never removed, so a row whose load failed is not
        /// tried again.
        /// </summary>
        private readonly HashSet<PhotosSelectedItem> loadingThumbnails = new HashSet<PhotosSelectedItem>();
        /// <summary>
        /// The photos compressed in this run, which are not offered for compression again.
        /// </summary>
        private readonly HashSet<string> compressedPaths = new HashSet<string>();
        private CancellationTokenSource cleanSource;
        private Task cleanTask;
        /// <summary>
        /// Position among the compressible rows for the preview; it is reset on Load and clamped on
        /// each read.
        /// </summary>
        private int compressIndex;

        public PhotosViewModel()
        {
            // Directory.CreateDirectory does nothing when the folder already exists, so building a
            // second view model is harmless.
            Directory.CreateDirectory(PreviewFolder);
            PhotoList = new ObservableCollection<PhotosSelectedItem>();
            ScanAndCleanManager.GetInstance().ScanCompleted += (s, e) => DispatcherHelper.CheckBeginInvokeOnUI(Load);
            Load();
        }

        public ObservableCollection<PhotosSelectedItem> PhotoList { get; private set; }

        private int selectedCount;
        public int SelectedCount
        {
            get { return selectedCount; }
            private set { selectedCount = value; RaisePropertyChanged("SelectedCount"); }
        }

        private CompressAndDeleteViewType viewType;
        public CompressAndDeleteViewType ViewType
        {
            get { return viewType; }
            set { viewType = value; RaisePropertyChanged("ViewType"); }
        }

        /// <summary>
        /// Loads the thumbnail of the given photo once.
        /// </summary>
        public RelayCommand LoadPhotoDataCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    PhotosSelectedItem item = p as PhotosSelectedItem;
                    // A request is skipped for a non-row argument, a row that already has a
                    // thumbnail, or a row whose load is already under way; HashSet.Add returns
                    // false for that last case.
                    if (item == null || item.ThumbnailSource != null || !loadingThumbnails.Add(item))
                    {
                        return;
                    }
                    Task.Factory.StartNew(() =>
                    {
                        // The full photo is copied locally first because the bitmap is decoded
                        // from a local file URI.
                        string local = FilesBackupManager.GetInstance().BackupFile(item.Info.Path, PreviewFolder);
                        BitmapImage thumbnail = new BitmapImage();
                        thumbnail.BeginInit();
                        thumbnail.UriSource = new Uri(local);
                        // Only the width is set, so WPF scales the height in proportion and
                        // decodes a small image instead of the full photo.
                        thumbnail.DecodePixelWidth = 160;
                        // OnLoad reads the file completely during EndInit, so the file is not left
                        // open once decoding ends.
                        thumbnail.CacheOption = BitmapCacheOption.OnLoad;
                        thumbnail.EndInit();
                        // Freezing lets the bitmap, built on a worker thread, be used by the UI
                        // thread.
                        thumbnail.Freeze();
                        DispatcherHelper.CheckBeginInvokeOnUI(() => item.ThumbnailSource = thumbnail);
                    });
                });
            }
        }

        /// <summary>
        /// Copies the selected photos to DeletePhotosPath and deletes them on the phone; those
        /// deleted leave the list. ViewType is Delete, then DeleteComplete.
        /// </summary>
        public RelayCommand BackupAndDeleteCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // The folder is read on the UI thread before the worker starts.
                    string folder = FilesBackupManager.GetInstance().DeletePhotosPath;
                    // Only selected rows are handled, and those the delete returns are removed
                    // from the list (removeDone true); no progress callback is given.
                    RunClean(PhotoList.Where(i => i.IsSelected).ToList(), CompressAndDeleteViewType.Delete, CompressAndDeleteViewType.DeleteComplete, true,
                        (paths, token) => FilesBackupManager.GetInstance().BackupAndDelete(paths, folder, null, token));
                });
            }
        }

        /// <summary>
        /// Compresses the photos that can be compressed, keeping their originals in
        /// CompressPhotosPath; those compressed are not offered again. ViewType is Compress, then
        /// CompressComplete.
        /// </summary>
        public RelayCommand CompressPhotoCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // This works on every compressible row, not on the selected ones; the rows
                    // done stay in the list and are marked as compressed instead of removed.
                    RunClean(PhotoList.Where(i => i.IsCanCompress).ToList(), CompressAndDeleteViewType.Compress, CompressAndDeleteViewType.CompressComplete, false,
                        (paths, token) => FilesBackupManager.GetInstance().CompressPhotos(paths, null, token));
                });
            }
        }

        /// <summary>
        /// Stops a running delete or compress before its next photo (ViewType …Canceling, then
        /// …Complete), then calls back; with none running it calls back at once.
        /// </summary>
        public void CheckAndStopClean(Action callback)
        {
            // Nothing has run yet, or the last run has ended, so the callback runs at once on the
            // caller's thread.
            if (cleanTask == null || cleanTask.IsCompleted)
            {
                callback();
                return;
            }
            // Any ViewType other than Delete is taken to mean a compress is running.
            ViewType = ViewType == CompressAndDeleteViewType.Delete ? CompressAndDeleteViewType.DeleteCanceling : CompressAndDeleteViewType.CompressCanceling;
            cleanSource.Cancel();
            // cleanTask is RunClean's continuation, so the callback waits until the result
            // handling has been sent to the UI thread, and then it is sent there too.
            cleanTask.ContinueWith(t => DispatcherHelper.CheckBeginInvokeOnUI(callback));
        }

        /// <summary>
        /// A copy of the current compressible photo and of its compressed form, or null when there
        /// is none.
        /// </summary>
        public PhotoCompressDisplayItem GetCurrentCompressDisplayItem()
        {
            List<PhotosSelectedItem> photos = PhotoList.Where(i => i.IsCanCompress).ToList();
            if (photos.Count == 0)
            {
                return null;
            }
            // Keeps the index in range. For example, with three compressible photos an index of 5
            // becomes 2 and -1 becomes 0, so Next at the end and Previous at the start stay on the
            // end photo.
            compressIndex = Math.Max(0, Math.Min(compressIndex, photos.Count - 1));
            // A new folder for each call keeps an earlier preview's compressed.jpg from being
            // overwritten while it may still be shown; these folders are not removed here.
            string local = Path.Combine(PreviewFolder, Guid.NewGuid().ToString());
            Directory.CreateDirectory(local);
            local = FilesBackupManager.GetInstance().BackupFile(photos[compressIndex].Info.Path, local);
            string compressed = Path.Combine(Path.GetDirectoryName(local), "compressed.jpg");
            FilesBackupManager.GetInstance().CompressPhoto(local, compressed);
            // The property names are used in lower case as they stand; the first file is the
            // original copy and the second its compressed form.
            return new PhotoCompressDisplayItem() { localFilePath = new FileInfo(local), compressedFilePath = new FileInfo(compressed) };
        }

        public PhotoCompressDisplayItem GetNextCompressDisplayItem()
        {
            compressIndex++;
            return GetCurrentCompressDisplayItem();
        }

        public PhotoCompressDisplayItem GetPreviousCompressDisplayItem()
        {
            compressIndex--;
            return GetCurrentCompressDisplayItem();
        }

        private void RunClean(List<PhotosSelectedItem> photos, CompressAndDeleteViewType running, CompressAndDeleteViewType complete, bool removeDone,
            Func<IList<string>, CancellationToken, List<string>> clean)
        {
            // cleanSource is also what CheckAndStopClean cancels, so it has to be set before the
            // task starts.
            CancellationToken token = (cleanSource = new CancellationTokenSource()).Token;
            ViewType = running;
            // cleanTask is assigned the continuation rather than the work task, and
            // CheckAndStopClean relies on that.
            cleanTask = Task.Factory.StartNew(() => clean(photos.Select(i => i.Info.Path).ToList(), token)).ContinueWith(t =>
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    if (t.Status == TaskStatus.RanToCompletion)
                    {
                        // The rows done are those whose path appears in the returned list; after a
                        // stop, only the photos finished so far are counted.
                        foreach (PhotosSelectedItem item in photos.Where(i => t.Result.Contains(i.Info.Path)))
                        {
                            if (removeDone)
                            {
                                PhotoList.Remove(item);
                            }
                            else
                            {
                                // compressedPaths outlives Load, so after a rescan the same photos
                                // still come back with IsCanCompress false.
                                compressedPaths.Add(item.Info.Path);
                                item.IsCanCompress = false;
                            }
                        }
                        UpdateSelectedCount(null, null);
                    }
                    // The complete state is set even when the task faulted or was cancelled, and
                    // no rows change in that case.
                    ViewType = complete;
                }));
        }

        private void Load()
        {
            PhotoList.Clear();
            foreach (DeviceService.PhotoInfoWrapper photo in ScanAndCleanManager.GetInstance().Photos)
            {
                // The extension comes from Name, not Path; ".JPEG" becomes ".jpeg" and qualifies,
                // while ".heic" or ".png" does not.
                string extension = Path.GetExtension(photo.Name).ToLowerInvariant();
                PhotosSelectedItem item = new PhotosSelectedItem() { Info = photo, IsCanCompress = (extension == ".jpg" || extension == ".jpeg") && !compressedPaths.Contains(photo.Path) };
                item.ItemSelectChangedEvent += UpdateSelectedCount;
                PhotoList.Add(item);
            }
            // Each reload starts the preview from the first compressible photo.
            compressIndex = 0;
            UpdateSelectedCount(null, null);
        }

        private void UpdateSelectedCount(object sender, EventArgs e)
        {
            SelectedCount = PhotoList.Count(p => p.IsSelected);
        }
    }
}
