using iCareFone.MessageBox;
using iCareFone.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace iCareFone.View.FullDataEraser
{
    /// <summary>
    /// EraserView.xaml 的交互逻辑
    /// </summary>
    public partial class EraserView : UserControl
    {
        public EraserView()
        {
            InitializeComponent();
            // The shared DataEraser view model comes from the locator, so every EraserView
            // instance binds to the same state.
            this.DataContext = ViewModelLocator.GetInstance().DataEraser;
            // The page is made anew each time it is shown for a phone: unless an erase runs, it
            // starts again from the Erase screen.
            if (ViewModelLocator.GetInstance().DataEraser.Mode != EraserMode.Erasing)
            {
                ViewModelLocator.GetInstance().DataEraser.Mode = EraserMode.Main;
            }
        }

        private void btn_Erase_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is shown modeless, so this handler returns at once and any erase runs
            // from the dialog, not from here.
            EraseComfirmDialog confirmDialog = new EraseComfirmDialog();
            // The main window is the owner so CenterOwner has a window to center on and the dialog
            // stays above it.
            confirmDialog.Owner = Application.Current.MainWindow;
            confirmDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            confirmDialog.Show();
        }
    }
}
