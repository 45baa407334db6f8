using System.Windows;
using System.Windows.Controls;

namespace iCareFone.Controls
{
    /// <summary>
    /// Shows the ScanItemInfo in its DataContext: name, size found, size cleaned and state. A click
    /// raises ItemClick.
    /// </summary>
    public partial class ScanItemControl : UserControl
    {
        public event RoutedEventHandler ItemClick;

        public ScanItemControl()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (ItemClick != null)
            {
                ItemClick(this, e);
            }
        }
    }
}
