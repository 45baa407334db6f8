using iCareFone.Controls;

namespace iCareFone.View.MessageBox
{
    /// <summary>
    /// Shown while the phone waits for the user to trust this computer.
    /// </summary>
    public partial class TrustDialog : BaseDialog
    {
        public TrustDialog()
        {
            this.InitializeComponent();
        }
    }
}
