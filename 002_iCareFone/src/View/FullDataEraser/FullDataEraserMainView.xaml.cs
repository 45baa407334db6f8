/*
 * Hosts the eraser frame and picks its page from the current device's state, on load and again
 * whenever DeviceManager reports a mode change. While the device is normal, the last page shown is
 * kept in _currentView. When the device comes back to normal, that page is restored instead of
 * starting over.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using DeviceService;
using iCareFone.Manager;
using Tenorshare.UI.Navigation;
using Tenorshare.Util.Helper;

namespace iCareFone.View.FullDataEraser
{
    /// <summary>
    /// FullDataEraserMainView.xaml 的交互逻辑
    /// </summary>
    public partial class FullDataEraserMainView : UserControl
    {
        public FullDataEraserMainView()
        {
            InitializeComponent();
            // This subscribes to the DeviceManager singleton until the view leaves the screen; the
            // menu makes a new view each time it shows the eraser.
            DeviceManager.GetInstance().DeviceModePropertyChanged += FullDataEraserMainView_DeviceModePropertyChanged;
            this.Unloaded += (sender, e) => DeviceManager.GetInstance().DeviceModePropertyChanged -= FullDataEraserMainView_DeviceModePropertyChanged;
        }

        /// <summary>
        /// 当设备从恢复模式回到正常模式后，将View设置到正常
        /// </summary>
        private void FullDataEraserMainView_DeviceModePropertyChanged(object sender, DeviceModeEventArg e)
        {
            // CheckBeginInvokeOnUI puts SetView on the UI thread, where the frame has to be
            // navigated.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                SetView();
            });
        }

        private void SetView()
        {
            var state = DeviceManager.GetInstance().CurrentDevice.State;
            switch (state)
            {
                // Unknown, DFU and any state not listed send the frame to the wait-for-connect
                // page with a downward transition.
                case DeviceState.UnKnow:
                case DeviceState.DFU:
                    LinkCommands.NavigateLink.Execute("View/360Care/WaitForConnectView.xaml|FullDataEraserMainFrame|Down", FullDataEraserMainFrame);
                    break;
                case DeviceState.Normal:
                case DeviceState.WTF:
                    // The path is empty only before any page has been recorded; the eraser start
                    // page is the default.
                    if (_currentView == string.Empty)
                    {
                        _currentView = "View/FullDataEraser/EraserView.xaml";
                    }
                    LinkCommands.NavigateLink.Execute(_currentView + "|FullDataEraserMainFrame|Up", FullDataEraserMainFrame);
                    break;
                default:
                    LinkCommands.NavigateLink.Execute("View/360Care/WaitForConnectView.xaml|FullDataEraserMainFrame|Down", FullDataEraserMainFrame);
                    break;
            }
        }

        /// <summary>
        /// Path of the page to restore. The frame's Navigated handler writes it and SetView reads
        /// it.
        /// </summary>
        string _currentView = string.Empty;

        private void FullDataEraserMainView_Loaded(object sender, RoutedEventArgs e)
        {
            SetView();
        }

        private void FullDataEraserMainView_Navigated(object sender, Tenorshare.UI.Navigation.NavigationEventArgs e)
        {
            // Only pages reached while the device is Normal are remembered. A move to the wait
            // page happens in another state, so it resets the path to the eraser page and the wait
            // page is never restored.
            if (DeviceManager.GetInstance().CurrentDevice.State == DeviceService.DeviceState.Normal)
            {
                _currentView = FullDataEraserMainFrame.Source.OriginalString;
            }
            else
            {
                _currentView = "View/FullDataEraser/EraserView.xaml";
            }
        }    
    }
}
