/*
 * Code-behind for the connect page: it binds to the shared device-info view model, and its scan
 * button swaps the 360Care frame to the scan page.
 */
using iCareFone.Controls;
using iCareFone.Manager;
using iCareFone.ViewModel;
using System.Windows;
using System.Windows.Controls;
using Tenorshare.UI.Controls;
using Tenorshare.UI.Navigation;

namespace iCareFone.View._360Care
{
    /// <summary>
    /// ConnectView.xaml 的交互逻辑
    /// </summary>
    public partial class ConnectView : UserControl
    {

        public ConnectView()
        {
            InitializeComponent();
            this.DataContext = ViewModelLocator.GetInstance().DeviceInfo;
        }

        private void Start_Scan_Click(object sender, RoutedEventArgs e)
        {
            // The scan page is put in the frame first, and the scan command runs after it.
            LinkCommands.NavigateLink.Execute("View/360Care/ScanView.xaml|_360CareMainFrame|LeftReplace", null);
            ViewModelLocator.GetInstance().Scan.ScanCommand.Execute(null);
        }


    }
}
