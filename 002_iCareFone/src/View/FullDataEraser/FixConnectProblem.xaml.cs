/*
 * Code-behind for a user control with two collapsible detail panels, each toggled by a left click
 * on its border, which also turns that border's rotate transform.
 */
using iCareFone.Controls;
using iCareFone.View.MessageBox;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace iCareFone.View.FullDataEraser
{
	/// <summary>
	/// FixConnectProblem.xaml 的交互逻辑
	/// </summary>
	public partial class FixConnectProblem : UserControl
	{
		public FixConnectProblem()
		{
			this.InitializeComponent();
		}

		private void Border1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// A visible panel is hidden and its transform set back to 0 degrees; otherwise the
			// panel is shown and the transform set to 90 degrees.
			if (this.ProblemDetails_1.Visibility == Visibility.Visible)
			{
				this.ProblemDetails_1.Visibility = Visibility.Hidden;
				this.border1_RotateTransfrom.Angle = 0.0;
				return;
			}
			this.ProblemDetails_1.Visibility = Visibility.Visible;
			this.border1_RotateTransfrom.Angle = 90.0;
		}

		/// <summary>
		/// Same toggle as the first border, applied to the second panel and its own transform.
		/// </summary>
		private void Border2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (this.ProblemDetails_2.Visibility == Visibility.Visible)
			{
				this.ProblemDetails_2.Visibility = Visibility.Hidden;
				this.border2_RotateTransfrom.Angle = 0.0;
				return;
			}
			this.ProblemDetails_2.Visibility = Visibility.Visible;
			this.border2_RotateTransfrom.Angle = 90.0;
		}
	}
}
