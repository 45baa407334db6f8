/*
 * Asks the user to type a confirmation word before an erase is started. A match closes the dialog
 * and runs the shared DataEraser's EraseCommand, while Cancel only closes it.
 */
using System.Windows;
using System.Windows.Controls;
using Tenorshare.UI.Controls;
using Tenorshare.UI.Command;
using iCareFone.ViewModel;

namespace iCareFone.MessageBox
{
    public partial class EraseComfirmDialog : MetroWindow
    {

        public EraseComfirmDialog()
        {
            InitializeComponent();
            this.DataContext = this;
        }

        private void iCareFoneMessageDialog_Loaded(object sender, RoutedEventArgs e)
        {
            
            this.MaxWidth = 600;
            this.MaxHeight = 240;
        }

        private void btn_Erase_Now_Click(object sender, RoutedEventArgs e)
        {
            // Only the exact, case-sensitive text "delete" proceeds. Any other input leaves the
            // dialog open and does nothing.
            if (this.ConfirmBox.Text == "delete")
            {
                this.Close();
                // Runs with a null parameter after the window has been closed.
                ViewModelLocator.GetInstance().DataEraser.EraseCommand.Execute(null);
            }
        }
        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            
            this.Close(); 
        }
    }
}
