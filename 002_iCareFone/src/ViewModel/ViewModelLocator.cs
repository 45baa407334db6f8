/*
 * Gives the program one shared locator and, through it, one instance of each page's view model.
 * GetInstance creates the locator under a lock. Each view-model property creates its model on
 * first read and returns that same object afterwards, so every view bound to it shares its state.
 * IsRegisted gates features on the current user and opens the register flyout on the main window
 * when the user is not effective.
 */
using System.Windows;
using iCareFone.Manager;

namespace iCareFone.ViewModel
{
    /// <summary>
    /// Creates each view model once, when it is first asked for.
    /// </summary>
    public class ViewModelLocator
    {
        private static readonly object _lock = new object();
        private static ViewModelLocator instance = null;

        private MainViewModel main;
        private RegisterViewModel register;
        private UpgradeViewModel upgrade;
        private FullDataEraserViewModel dataEraser;
        private DeviceInfoViewModel deviceInfo;
        private ScanViewModel scan;
        private AppsViewModel apps;
        private LargeFilesViewModel largeFiles;
        private PhotosViewModel photos;

        /// <summary>
        /// Private, so GetInstance is the only way to get a locator.
        /// </summary>
        private ViewModelLocator() { }

        public static ViewModelLocator GetInstance()
        {
            // The outer check lets every call after the first skip the lock; the inner one stops
            // two threads that both saw null from each making a locator.
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null) { instance = new ViewModelLocator(); }
                }
            }

            return instance;
        }

        public MainViewModel Main
        {
            // The ?? creates the model only while the field is null; the other eight properties
            // follow the same pattern.
            get { return main ?? (main = new MainViewModel()); }
        }

        public RegisterViewModel Register
        {
            get { return register ?? (register = new RegisterViewModel()); }
        }

        public UpgradeViewModel Upgrade
        {
            get { return upgrade ?? (upgrade = new UpgradeViewModel()); }
        }

        public FullDataEraserViewModel DataEraser
        {
            get { return dataEraser ?? (dataEraser = new FullDataEraserViewModel()); }
        }

        public DeviceInfoViewModel DeviceInfo
        {
            get { return deviceInfo ?? (deviceInfo = new DeviceInfoViewModel()); }
        }

        public ScanViewModel Scan
        {
            get { return scan ?? (scan = new ScanViewModel()); }
        }

        public AppsViewModel Apps
        {
            get { return apps ?? (apps = new AppsViewModel()); }
        }

        public LargeFilesViewModel LargeFiles
        {
            get { return largeFiles ?? (largeFiles = new LargeFilesViewModel()); }
        }

        public PhotosViewModel Photos
        {
            get { return photos ?? (photos = new PhotosViewModel()); }
        }

        /// <summary>
        /// True for an effective user. Otherwise the register flyout opens and the caller's action
        /// does not run.
        /// </summary>
        public static bool IsRegisted()
        {
            if (UserManager.GetInstance().IsCurrentUserEffective())
            {
                return true;
            }
            ((MainWindow)Application.Current.MainWindow).OpenFlyout("registerFlyout");
            return false;
        }
    }
}
