using System.Windows;
using System.Windows.Controls;
using static Tenorshare.UI.Navigation.LinkCommands;
using iCareFone.Manager;
using Tenorshare.Util.Helper;
namespace iCareFone.View._360Care
{
	/// <summary>
	/// _360CareMainView.xaml 的交互逻辑
	/// </summary>
	public partial class _360CareMainView : UserControl
	{
		/// <summary>
		/// 当前显示界面
		/// </summary>
		private string _currentView = string.Empty;

		public _360CareMainView()
		{
			this.InitializeComponent();

			DeviceManager.GetInstance().DeviceModePropertyChanged += new ModeChangeEventHandler(_360CareMainView_DeviceModePropertyChanged);
			// The menu makes a new view each time it shows 360 Care, so this one lets go when it leaves.
			this.Unloaded += (sender, e) => DeviceManager.GetInstance().DeviceModePropertyChanged -= _360CareMainView_DeviceModePropertyChanged;
		}

		/// <summary>
		/// 设备模式发生变化，则再次设置需要显示的界面，以免某些操作未阻止界面向上跳转
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void _360CareMainView_DeviceModePropertyChanged(object sender, DeviceModeEventArg e)
		{
			// Device mode changes may be raised off the UI thread, so navigation is marshalled
			// onto the dispatcher.
			DispatcherHelper.CheckBeginInvokeOnUI(() =>
				{
					SetView();
				});
		}

		/// <summary>
		/// 用于窗体第一次显示时进行初始化操作
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _360CareMainFrame_Loaded(object sender, RoutedEventArgs e)
		{
			SetView();
		}

		/// <summary>
		/// 设置显示界面
		/// </summary>
		private void SetView()
		{
			// Connected, or connected and read (Activity), restores the last remembered page; an
			// empty value means nothing has been shown yet, so ConnectView is the start page.
			if (DeviceManager.GetInstance().CurrentDevice.State == DeviceService.DeviceState.Connected ||
				DeviceManager.GetInstance().CurrentDevice.State == DeviceService.DeviceState.Activity)
			{
				if (_currentView == string.Empty)
				{
					_currentView = @"View/360Care/ConnectView.xaml";
				}
				NavigateLink.Execute(_currentView + "|_360CareMainFrame|Up", this._360CareMainFrame);
			}
			else if (DeviceManager.GetInstance().CurrentDevice.State == DeviceService.DeviceState.Disconnected ||
				DeviceManager.GetInstance().CurrentDevice.State == DeviceService.DeviceState.Unknown ||
				DeviceManager.GetInstance().CurrentDevice.State == DeviceService.DeviceState.Inited ||
				DeviceManager.GetInstance().CurrentDevice.State == DeviceService.DeviceState.WaitingForTrust)
			{
				NavigateLink.Execute(@"View/360Care/WaitForConnectView.xaml|_360CareMainFrame|Down", this._360CareMainFrame);
			}
		}

		/// <summary>
		/// 导航后执行的动作，用于保存导航后的界面
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _360CareMainFrame_Navigated(object sender, Tenorshare.UI.Navigation.NavigationEventArgs e)
		{
			// Only pages reached while connected are remembered; navigating while not connected
			// resets the remembered page to ConnectView so the next connection starts there.
			if (DeviceManager.GetInstance().CurrentDevice.State == DeviceService.DeviceState.Connected ||
				DeviceManager.GetInstance().CurrentDevice.State == DeviceService.DeviceState.Activity)
			{
				this._currentView = this._360CareMainFrame.Source.OriginalString;
			}
			else
			{
				this._currentView = @"View/360Care/ConnectView.xaml";
			}
		}
	}
}
