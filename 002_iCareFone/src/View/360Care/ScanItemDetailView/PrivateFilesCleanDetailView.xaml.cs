/*
 * Code-behind that only loads this control's XAML, with no DataContext assignment and no event
 * handlers.
 */
using System.Windows;
using System.Windows.Controls;

namespace iCareFone.View._360Care.ScanItemDetailView
{
    /// <summary>
    /// PrivateFilesCleanDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class PrivateFilesCleanDetailView : UserControl
    {
        public PrivateFilesCleanDetailView()
        {
            InitializeComponent();
        }
    }
}
