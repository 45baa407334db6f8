/*
 * Code-behind for a user control that only loads its XAML layout in the constructor.
 */
using iCareFone.Manager;
using System.Windows;
using System.Windows.Controls;

namespace iCareFone.View.AdsRemover
{
	/// <summary>
	/// AdsRemover_Main.xaml 的交互逻辑
	/// </summary>
	public partial class AdsRemover_Main : UserControl
	{
		public AdsRemover_Main()
		{
			this.InitializeComponent();
		}
	}
}
