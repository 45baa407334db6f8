/*
 * Drives the scan page's five items through scanning and cleaning. Each ScanItemInfo is made once
 * in the constructor and only changed afterwards, so views bound to it see every State and Size
 * change. ScanCommand and Clean follow one path: set the item's State on the calling thread, do
 * the slow work on a Task.Factory worker through the manager from ScanAndCleanManager.GetInstance,
 * then post the results back with DispatcherHelper.CheckBeginInvokeOnUI. Only junk files and temp
 * files get a clean command here.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using iCareFone.Manager;
using Tenorshare.UI.Command;
using Tenorshare.Util.Helper;

namespace iCareFone.ViewModel
{
    /// <summary>
    /// The five items of the scan page: junk files, temp files, photos, large files and apps.
    /// </summary>
    public class ScanViewModel : ViewModelBase
    {
        public ScanViewModel()
        {
            JunkFiles = new ScanItemInfo() { Content = "Junk Files" };
            TempFiles = new ScanItemInfo() { Content = "Temp Files" };
            Photos = new ScanItemInfo() { Content = "Photos" };
            LargeFiles = new ScanItemInfo() { Content = "Large Files" };
            Apps = new ScanItemInfo() { Content = "Apps" };
        }

        public ScanItemInfo JunkFiles { get; private set; }

        public ScanItemInfo TempFiles { get; private set; }

        public ScanItemInfo Photos { get; private set; }

        public ScanItemInfo LargeFiles { get; private set; }

        public ScanItemInfo Apps { get; private set; }

        /// <summary>
        /// Scans the phone on a worker thread; each item ends in ScanComplete with the size found.
        /// </summary>
        public RelayCommand ScanCommand
        {
            // Each read of the property builds a new RelayCommand; the command keeps no state of
            // its own, so the only cost is an allocation.
            get
            {
                return new RelayCommand(p =>
                {
                    // The order here must match the sizes array below, because results are paired
                    // by index: sizes[2], the sum of all photo sizes, goes to items[2], Photos, so
                    // photos of 3,000 and 2,000 bytes give Photos.Size 5,000.
                    ScanItemInfo[] items = { JunkFiles, TempFiles, Photos, LargeFiles, Apps };
                    foreach (ScanItemInfo item in items)
                    {
                        item.State = ScanItemState.Scanning;
                        // CleanedSize is cleared so that a figure from an earlier clean does not
                        // show beside the new scan.
                        item.CleanedSize = 0;
                    }
                    Task.Factory.StartNew(() =>
                    {
                        ScanAndCleanManager manager = ScanAndCleanManager.GetInstance();
                        manager.Scan();
                        long[] sizes =
                        {
                            manager.GetSize(manager.JunkFiles),
                            manager.GetSize(manager.TempFiles),
                            manager.Photos.Sum(photo => photo.Size),
                            manager.GetSize(manager.LargeFiles),
                            manager.Apps.Sum(app => app.Size)
                        };
                        // The results go back to the UI thread, so the bound item properties
                        // change only there.
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            for (int i = 0; i < items.Length; i++)
                            {
                                items[i].Size = sizes[i];
                                items[i].State = ScanItemState.ScanComplete;
                            }
                        });
                    });
                });
            }
        }

        /// <summary>
        /// Deletes the junk files on the phone; the size freed goes to CleanedSize.
        /// </summary>
        public RelayCommand DeleteJunkFilesCommand
        {
            get { return new RelayCommand(p => Clean(JunkFiles, () => ScanAndCleanManager.GetInstance().CleanJunkFiles())); }
        }

        public RelayCommand DeleteTempFilesCommand
        {
            get { return new RelayCommand(p => Clean(TempFiles, () => ScanAndCleanManager.GetInstance().CleanTempFiles())); }
        }

        /// <summary>
        /// clean returns the bytes freed; for example, 1,048,576 from CleanJunkFiles becomes
        /// CleanedSize while Size drops to 0, since the cleaned files no longer count.
        /// </summary>
        private void Clean(ScanItemInfo item, Func<long> clean)
        {
            item.State = ScanItemState.Cleaning;
            Task.Factory.StartNew(() =>
            {
                long cleaned = clean();
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    item.CleanedSize = cleaned;
                    item.Size = 0;
                    item.State = ScanItemState.CleanComplete;
                });
            });
        }
    }
}
