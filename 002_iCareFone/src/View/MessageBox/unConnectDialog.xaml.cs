/*
 * Dialog code-behind whose help button opens the "help" entry from the current version's link
 * table.
 */
using iCareFone.Controls;
using iCareFone.Manager;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace iCareFone.View.MessageBox
{
	/// <summary>
	/// unConnectDialog.xaml 的交互逻辑
	/// </summary>
	public partial class unConnectDialog : BaseDialog
	{
		public unConnectDialog()
		{
			this.InitializeComponent();
		}
		private void btn_help_Click(object sender, RoutedEventArgs e)
		{
			// Process.Start passes the looked-up link to the operating system to open.
			Process.Start(VersionManager.GetInstance().CurrentVersion.Links["help"]);
		}
	}
}
