/*
 * Drives a full-erase screen. Mode chooses which page the view shows, and EraseState tracks
 * whether an erase is running. EraseCommand sets both to erasing at once, runs the erase off the
 * UI thread and posts the outcome back on the UI thread.
 */
using iCareFone.Manager;
using Tenorshare.UI.Command;
using Tenorshare.Util;
using Tenorshare.Util.Helper;
using System.Windows;
using Tenorshare.UI.Navigation;
using System.Security.Principal;
using WebLogWrapper;
using System.Threading.Tasks;
using DeviceService;



namespace iCareFone.ViewModel
{
    public class FullDataEraserViewModel : ViewModelBase
    {
        public FullDataEraserViewModel()
        {
            // A new instance starts on the main page.
            Mode = EraserMode.Main;
        }

        private EraserMode mode;
        public EraserMode Mode
        {
            get { return mode; }
            set { mode = value; RaisePropertyChanged("Mode"); }
        }

        private ErasingState eraseState;
        public ErasingState EraseState
        {
            get { return eraseState; }
            set { eraseState = value; RaisePropertyChanged("EraseState"); }
        }

        /// <summary>
        /// Erases the connected phone on a worker thread: Mode Erasing, then Success, or Failed
        /// when no phone is connected and read or the erase fails.
        /// </summary>
        public RelayCommand EraseCommand
        {
            get
            {
                // Each read of the property builds a new command object.
                return new RelayCommand(p =>
                {
                    Mode = EraserMode.Erasing;
                    EraseState = ErasingState.Erasing;
                    DeviceInfo device = DeviceManager.GetInstance().CurrentDevice;
                    // The && short-circuits, so Erase is called only when the device is in the
                    // Normal state; otherwise the task simply returns false.
                    Task.Factory.StartNew(() => device.State == DeviceState.Normal && device.Erase()).ContinueWith(t =>
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            EraseState = ErasingState.Over;
                            // Status is checked before Result, so a faulted task yields Failed
                            // instead of rethrowing its exception here.
                            Mode = t.Status == TaskStatus.RanToCompletion && t.Result ? EraserMode.Success : EraserMode.Failed;
                        }));
                });
            }
        }
    }
}
