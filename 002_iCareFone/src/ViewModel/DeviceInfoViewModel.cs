/*
 * Holds the connected device's name, numbers, storage figures, model text and colours for binding,
 * all filled by SetViewData from a DeviceInfo. The constructor fills them once if the current
 * device is already active, then subscribes to the device manager's mode change event. Each change
 * is marshalled onto the UI thread. It goes first to DeviceStateChangedAction and then, for an
 * Activity state with a sender, through SetViewData. Storage values are derived from the disk,
 * data and system capacities, and the front colour passes through a chain of fallbacks ending in
 * black.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using iCareFone.Manager;
using System.Windows;
using System.Diagnostics;
using Tenorshare.Util.Helper;
using Tenorshare.Util;
using DeviceService;

namespace iCareFone.ViewModel
{
    public class DeviceInfoViewModel : ViewModelBase
    {
        /// <summary>
        /// Fallback colours keyed by a numeric DeviceColor, used only when converting the colour
        /// string directly throws.
        /// </summary>
        private Dictionary<int, string> deviceColorType = new Dictionary<int, string>();
        /// <summary>
        /// Lower-case colour strings shown as plain white; the device value is lower-cased before
        /// the lookup.
        /// </summary>
        private HashSet<string> whiteColorSet = new HashSet<string>();

        /// <summary>
        /// Called on the UI thread with each new device state, before any view data is refreshed.
        /// </summary>
        public Action<DeviceState> DeviceStateChangedAction { get; set; }

        public DeviceInfoViewModel()
        {
            deviceColorType.Add(1, "#FF000000");
            deviceColorType.Add(2, "#FFC0C0C0");
            deviceColorType.Add(3, "#FFFFD700");
            deviceColorType.Add(4, "#FFB76E79");
            deviceColorType.Add(5, "#FF000000");

            whiteColorSet.Add("#e1e4e3");
            whiteColorSet.Add("#e4e7e8");


            //初始化本机数据
            if (DeviceManager.GetInstance().CurrentDevice.State == DeviceState.Activity)
            {
                this.SetViewData(DeviceManager.GetInstance().CurrentDevice);
            }

            DeviceManager.GetInstance().DeviceModePropertyChanged += (s, e) =>
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        if (DeviceStateChangedAction != null)
                        {
                            DeviceStateChangedAction(e.State);
                        }

                        // The sender is read as the changed device's DeviceInfo; a null sender or
                        // any state other than Activity leaves the view data as it was.
                        if (s != null && e.State == DeviceState.Activity)
                        {
                            this.SetViewData(s as DeviceInfo);
                        }
                    });
            };
        }

        private string phoneNumber;

        public string PhoneNumber
        {
            get { return phoneNumber; }
            set { phoneNumber = value; RaisePropertyChanged("PhoneNumber"); }
        }

        private string serialNumber;

        public string SerialNumber
        {
            get { return serialNumber; }
            set { serialNumber = value; RaisePropertyChanged("SerialNumber"); }
        }

        private long systemStorage;

        public long SystemStorage
        {
            get { return systemStorage; }
            set { systemStorage = value; RaisePropertyChanged("SystemStorage"); }
        }

        private long totalStorage;

        public long TotalStorage
        {
            get { return totalStorage; }
            set { totalStorage = value; RaisePropertyChanged("TotalStorage"); }
        }

        private long usedStorage;

        public long UsedStorage
        {
            get { return usedStorage; }
            set { usedStorage = value; RaisePropertyChanged("UsedStorage"); }
        }

        private long available;

        public long Available
        {
            get { return available; }
            set { available = value; RaisePropertyChanged("Available"); }
        }

        private double usedStoragePercent;

        public double UsedStoragePercent
        {
            get { return usedStoragePercent; }
            set { usedStoragePercent = value; RaisePropertyChanged("UsedStoragePercent"); }
        }

        private string deviceName;

        public string DeviceName
        {
            get { return deviceName; }
            // DisplayDeviceName is derived from DeviceName, so both notifications are raised.
            set { deviceName = value; RaisePropertyChanged("DeviceName");RaisePropertyChanged("DisplayDeviceName");}
        }

        public string DisplayDeviceName
        {
            get
            {
                // Names longer than 15 characters are cut to their first 15 plus "...", so a
                // 20-character name shows as 18 characters.
                if (deviceName.Length > 15)
                {
                    return deviceName.Substring(0, 15) + "...";
                }
                else
                {
                    return deviceName;
                }
            }
        }

        private SolidColorBrush frontColor;

        public SolidColorBrush FrontColor
        {
            get { return frontColor; }
            set { frontColor = value; RaisePropertyChanged("FrontColor"); }
        }

        private SolidColorBrush borderColor;

        public SolidColorBrush BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; RaisePropertyChanged("BorderColor"); }
        }

        private string productType;

        public string ProductType
        {
            get { return productType; }
            set { productType = value; RaisePropertyChanged("ProductType"); }
        }

        private string osVersion;

        public string OSVersion
        {
            get { return osVersion; }
            set { osVersion = value; RaisePropertyChanged("OSVersion"); }
        }

        private string phoneType;

        public string PhoneType
        {
            get { return phoneType; }
            set { phoneType = value; RaisePropertyChanged("PhoneType"); }
        }

        private long canCleanSize;

        public long CanCleanSize
        {
            get { return canCleanSize; }
            set { canCleanSize = value; RaisePropertyChanged("CanCleanSize"); }
        }

        private void SetViewData(DeviceInfo info)
        {

            this.DeviceName = info.Device.DeviceName;
            this.PhoneNumber = info.Device.PhoneNumber;
            this.SerialNumber = info.Device.SerialNumber;

            this.TotalStorage = info.Device.TotalDiskCapacity;
            // Worked example: disk 64 GB, data capacity 56 GB, system capacity 8 GB with 2 GB
            // free, data free 30 GB. That gives System 8, Used 6 + 26 = 32, CanClean 6.4 and
            // Available 64 - 32 = 32: Used already holds the system partition's used part.
            this.SystemStorage = info.Device.TotalDiskCapacity - info.Device.TotalDataCapacity;
            this.UsedStorage = info.Device.TotalSystemCapacity - info.Device.TotalSystemAvailable + info.Device.TotalDataCapacity - info.Device.TotalDataAvailable;
            // CanCleanSize is a fixed fifth of the used space, rounded by Convert.ToInt64, which
            // rounds halves to the nearest even number.
            this.CanCleanSize = Convert.ToInt64(this.UsedStorage * 0.2);
            this.Available = this.TotalStorage - this.UsedStorage;
            // Used share of a full circle in degrees, negated: in the worked example above, -32 /
            // 64 * 360 gives -180. With a TotalStorage of zero the double division yields NaN or
            // an infinity rather than throwing.
            this.UsedStoragePercent = -Convert.ToDouble(this.UsedStorage) / Convert.ToDouble(this.TotalStorage) * 360;//减号只为了方便，这里不表示360度是负数的实际意义

            this.ProductType = DeviceManager.GetInstance().ConvertProductTypeToDeviceType(info.Device.ProductType);
            this.OSVersion = "iOS " + info.Device.ProductVersion;
            // PhoneType joins the model name and the same iOS text as OSVersion, with two spaces
            // before the bracket.
            this.PhoneType = DeviceManager.GetInstance().ConvertProductTypeToDeviceType(info.Device.ProductType) + "  (" + "iOS " + info.Device.ProductVersion + ")";

            BrushConverter converter = new BrushConverter();


            try
            {
                if (whiteColorSet.Contains(info.Device.DeviceColor.ToLower()))
                {
                    //部分机型获取颜色不完全正确 像iphone 4S,获取为#E1E4E3 直接改变为白色
                    this.FrontColor = (SolidColorBrush)converter.ConvertFromString("white");
                }
                else
                {
                    this.FrontColor = (SolidColorBrush)converter.ConvertFromString(info.Device.DeviceColor);
                }
            }
            catch (Exception)
            {
                // Second attempt: DeviceColor is read as an integer key into deviceColorType. A
                // non-numeric string, or a key outside 1 to 5, throws and falls through to black.
                try
                {
                    this.FrontColor = (SolidColorBrush)converter.ConvertFromString(this.deviceColorType[Convert.ToInt32(info.Device.DeviceColor)]);
                }
                catch (Exception)
                {
                    this.FrontColor = (SolidColorBrush)converter.ConvertFromString("black");
                }
            }

            try
            {
                this.BorderColor = (SolidColorBrush)converter.ConvertFromString(info.Device.BorderColor);
            }
            catch (Exception)
            {
                // An unparseable border colour reuses the front colour, which the block above has
                // always set by this point.
                this.BorderColor = this.FrontColor;
            }
        }
    }
}
