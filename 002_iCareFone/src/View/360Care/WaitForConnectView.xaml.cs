/*
 * Shows the waiting-for-device page bound to the shared device info and answers device state
 * changes with a modal trust dialog. The state callback installed on the view model first closes
 * any open not-connected or trust dialog, then opens the trust dialog when the phone waits for
 * trust. Each dialog field holds the window that is open and is cleared when that window closes,
 * so at most one of each kind is open at a time.
 */
using System.Windows;
using System.Windows.Controls;
namespace iCareFone.View._360Care
{
	/// <summary>
	/// WaitForConnectView.xaml 的交互逻辑
	/// </summary>
	public partial class WaitForConnectView : UserControl
	{
        iCareFone.View.MessageBox.unConnectDialog unconnectDialog = null;
        iCareFone.View.MessageBox.TrustDialog trustDialog = null;
		public WaitForConnectView()
		{
			this.InitializeComponent();

			this.DataContext = iCareFone.ViewModel.ViewModelLocator.GetInstance().DeviceInfo;

            // Assigning, not adding, means this callback replaces whatever callback an earlier
            // instance of the page set.
            iCareFone.ViewModel.ViewModelLocator.GetInstance().DeviceInfo.DeviceStateChangedAction = (DeviceService.DeviceState s) =>
            {
                // Any state change closes both dialogs first, so an old question never stays over
                // the new state.
                if (unconnectDialog != null)
                {
                    this.unconnectDialog.Close();
                    unconnectDialog = null;
                }

                if (trustDialog != null)
                {
                    this.trustDialog.Close();
                    trustDialog = null;
                }

                if (s == DeviceService.DeviceState.WaitingForTrust)
                {
                    if (trustDialog == null)
                    {
                        trustDialog = new iCareFone.View.MessageBox.TrustDialog();

                        trustDialog.Closed += (x, y) =>
                        {
                            trustDialog = null;
                        };

                        // ShowDialog blocks until the user closes the trust dialog, so the
                        // callback does not return before then.
                        trustDialog.ShowDialog();
                    }
                }
            };

            // A phone that already waits for trust when the page opens gets the trust dialog too:
            // its change of state came before this page.
            this.Loaded += (sender, e) =>
            {
                if (iCareFone.Manager.DeviceManager.GetInstance().CurrentDevice.State == DeviceService.DeviceState.WaitingForTrust)
                {
                    iCareFone.ViewModel.ViewModelLocator.GetInstance().DeviceInfo.DeviceStateChangedAction(DeviceService.DeviceState.WaitingForTrust);
                }
            };
		}

        private void btn_unConnectNotify_Click(object sender, RoutedEventArgs e)
        {
            if (unconnectDialog == null)
            {
                unconnectDialog = new iCareFone.View.MessageBox.unConnectDialog();
                // Owned by the main window and centred on it, the dialog stays modal until it is
                // closed, and only then is the field reset.
                unconnectDialog.Owner = Application.Current.MainWindow;
                unconnectDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                unconnectDialog.Closed += (p, q) =>
                {
                    unconnectDialog = null;
                };

                unconnectDialog.ShowDialog();
            }
        }
	}
}
