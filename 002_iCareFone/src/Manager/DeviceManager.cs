using System;
using System.Collections.Generic;
using DeviceService;
using Tenorshare.Util.Helper;

namespace iCareFone.Manager
{
    public delegate void ModeChangeEventHandler(object sender, DeviceModeEventArg e);

    public class DeviceModeEventArg : EventArgs
    {
        public DeviceState State { get; set; }
    }

    /// <summary>
    /// Follows the phone: Inited at start, WaitingForTrust while the phone asks the user to trust
    /// this computer, Connected, then Activity once its details are read, and Disconnected when it
    /// goes. Each change is raised with the DeviceInfo as sender.
    /// </summary>
    public class DeviceManager
    {
        private static readonly object _lock = new object();
        private static DeviceManager instance = null;
        private readonly DeviceWatcher watcher = new DeviceWatcher();

        /// <summary>
        /// Product types and the model names that DeviceControlTemplateSelector knows.
        /// </summary>
        private static readonly Dictionary<string, string> deviceTypes = new Dictionary<string, string>()
        {
            { "iPhone1,2", "iPhone 3G" }, { "iPhone2,1", "iPhone 3GS" },
            { "iPhone3,1", "iPhone 4" }, { "iPhone3,2", "iPhone 4" }, { "iPhone3,3", "iPhone 4" }, { "iPhone4,1", "iPhone 4S" },
            { "iPhone5,1", "iPhone 5" }, { "iPhone5,2", "iPhone 5" }, { "iPhone5,3", "iPhone 5C" }, { "iPhone5,4", "iPhone 5C" },
            { "iPhone6,1", "iPhone 5S" }, { "iPhone6,2", "iPhone 5S" }, { "iPhone7,1", "iPhone 6 Plus" }, { "iPhone7,2", "iPhone 6" },
            { "iPhone8,1", "iPhone 6S" }, { "iPhone8,2", "iPhone 6S Plus" }, { "iPhone8,4", "iPhone SE" },
            { "iPhone9,1", "iPhone 7" }, { "iPhone9,3", "iPhone 7" }, { "iPhone9,2", "iPhone 7 Plus" }, { "iPhone9,4", "iPhone 7 Plus" },
            { "iPad1,1", "iPad" }, { "iPad2,1", "iPad 2" }, { "iPad2,2", "iPad 2" }, { "iPad2,3", "iPad 2" }, { "iPad2,4", "iPad 2" },
            { "iPad2,5", "iPad mini" }, { "iPad2,6", "iPad mini" }, { "iPad2,7", "iPad mini" },
            { "iPad3,1", "iPad 3" }, { "iPad3,2", "iPad 3" }, { "iPad3,3", "iPad 3" }, { "iPad3,4", "iPad 4" }, { "iPad3,5", "iPad 4" }, { "iPad3,6", "iPad 4" },
            { "iPad4,1", "iPad Air WIFI" }, { "iPad4,2", "iPad Air LTE" }, { "iPad4,3", "iPad Air LTE" },
            { "iPad4,4", "iPad mini2 WIFI" }, { "iPad4,5", "iPad mini2 LTE" }, { "iPad4,6", "iPad mini2 LTE" },
            { "iPad6,3", "iPad Pro 9.7-inch (WiFi)" }, { "iPad6,4", "iPad Pro 9.7-inch (Cellular)" },
            { "iPad6,7", "iPad Pro 12.9-inch (WiFi)" }, { "iPad6,8", "iPad Pro 12.9-inch (Cellular)" },
            { "iPod1,1", "iPod touch 1G" }, { "iPod2,1", "iPod touch 2G" }, { "iPod3,1", "iPod touch 3G" },
            { "iPod4,1", "iPod touch 4G" }, { "iPod5,1", "iPod touch 5G" }, { "iPod7,1", "iPod touch 6G" }
        };

        public event ModeChangeEventHandler DeviceModePropertyChanged;

        private DeviceManager()
        {
            CurrentDevice = new DeviceInfo() { State = DeviceState.Unknown };
        }

        public static DeviceManager GetInstance()
        {
            if (instance == null)
            {
                lock (_lock)
                {
                    if (instance == null) { instance = new DeviceManager(); }
                }
            }

            return instance;
        }

        public DeviceInfo CurrentDevice { get; private set; }

        /// <summary>
        /// Starts watching for a phone.
        /// </summary>
        public void ConnectDevice()
        {
            watcher.StateChanged -= Watcher_StateChanged;
            watcher.StateChanged += Watcher_StateChanged;
            SetCurrentDevice(new DeviceInfo() { State = DeviceState.Inited });
            watcher.Start();
        }

        /// <summary>
        /// The model name of a product type such as "iPhone7,2"; an unknown type comes back as it
        /// is.
        /// </summary>
        public string ConvertProductTypeToDeviceType(string productType)
        {
            string deviceType;
            if (productType != null && deviceTypes.TryGetValue(productType, out deviceType))
            {
                return deviceType;
            }
            return productType;
        }

        /// <summary>
        /// Each change is raised on the UI thread, in order, so that a handler finds CurrentDevice
        /// in the state it is told of.
        /// </summary>
        private void Watcher_StateChanged(DeviceInfo info)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() => SetCurrentDevice(info));
            if (info.State == DeviceState.Connected && info.ReadDevice())
            {
                DeviceInfo read = new DeviceInfo() { State = DeviceState.Activity, Device = info.Device };
                DispatcherHelper.CheckBeginInvokeOnUI(() => SetCurrentDevice(read));
            }
        }

        private void SetCurrentDevice(DeviceInfo info)
        {
            CurrentDevice = info;
            if (DeviceModePropertyChanged != null)
            {
                DeviceModePropertyChanged(info, new DeviceModeEventArg() { State = info.State });
            }
        }
    }
}
