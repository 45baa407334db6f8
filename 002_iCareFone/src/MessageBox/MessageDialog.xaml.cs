/*
 * Provides a modal message box whose layout is chosen by MessageDialogType and whose result is set
 * by the button command the user invokes. Show creates a new dialog on each call, sets its type
 * and text, and centers it on the owner when one is given, otherwise on the screen. It then blocks
 * in ShowDialog and returns the recorded result. Closing the window other than through one of the
 * four commands leaves the result at None, the value set in the constructor. The dialog is its own
 * DataContext, so the XAML binds to Text, MessageBoxType and the commands.
 */
using System.Windows;
using System.Windows.Controls;
using Tenorshare.UI.Controls;
using Tenorshare.UI.Command;

namespace iCareFone.MessageBox
{
    /// <summary>
    /// MessageDialog.xaml 的交互逻辑
    /// </summary>
    public partial class MessageDialog : MetroWindow
    {
        /// <summary>
        /// Holds the most recently shown dialog; every Show call replaces it with a fresh instance.
        /// </summary>
        private static MessageDialog s_MessageBox;
        private MessageDialogResult messageBoxResult;
        private MessageDialogType messageBoxType;
        private string text;
        

        public MessageDialog()
        {
            InitializeComponent();
            this.messageBoxResult = MessageDialogResult.None;
            this.messageBoxType = MessageDialogType.None;
            this.text = string.Empty;
            // Self-binding lets the template selector receive MessageBoxType and the buttons reach
            // the commands below.
            this.DataContext = this;
        }

        public MessageDialogResult MessageBoxResult
        {
            get { return messageBoxResult; }
        }

        public MessageDialogType MessageBoxType
        {
            get { return messageBoxType; }
            // The setters raise no change notification, so Show assigns both values before the
            // window is displayed.
            set { messageBoxType = value; }
        }

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public static MessageDialogResult Show(Window owner, MessageDialogType dialogType, string text)
        {
            s_MessageBox = new MessageDialog();
            s_MessageBox.MessageBoxType = dialogType;
            s_MessageBox.Text = text;
            if (owner != null)
            {
                s_MessageBox.Owner = owner;
            }
            
            // CenterOwner applies only when an owner was assigned above; with a null owner the box
            // centers on the screen.
            if (s_MessageBox.Owner != null)
            {
                s_MessageBox.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            }
            else
            {
                s_MessageBox.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            }
            
            // ShowDialog returns after one of the commands closes the window, so the result read
            // next is the one that command stored.
            s_MessageBox.ShowDialog();
            return s_MessageBox.MessageBoxResult;
        }

        /// <summary>
        /// Works like the three-argument Show but also returns the dialog instance, which is
        /// assigned before the window is shown.
        /// </summary>
        public static MessageDialogResult Show(Window owner, MessageDialogType dialogType, string text, out MessageDialog dialog)
        {
            s_MessageBox = new MessageDialog();
            s_MessageBox.MessageBoxType = dialogType;
            s_MessageBox.Text = text;
            if (owner != null)
            {
                s_MessageBox.Owner = owner;
            }

            if (s_MessageBox.Owner != null)
            {
                s_MessageBox.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            }
            else
            {
                s_MessageBox.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            }
            dialog = s_MessageBox;
            s_MessageBox.ShowDialog();
            return s_MessageBox.MessageBoxResult;
        }
        

        /// <summary>
        /// Each get builds a new RelayCommand, so each binding holds its own instance. All four
        /// commands store their result first and then close.
        /// </summary>
        public RelayCommand OKCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    this.messageBoxResult = MessageDialogResult.OK;
                    this.Close();
                });
            }
        }
        public RelayCommand CancelCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    this.messageBoxResult = MessageDialogResult.Cancel;
                    this.Close();
                });
            }
        }
        public RelayCommand YesCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    this.messageBoxResult = MessageDialogResult.Yes;
                    this.Close();
                });
            }
        }
        public RelayCommand NoCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    this.messageBoxResult = MessageDialogResult.No;
                    this.Close();
                });
            }
        }

        private void iCareFoneMessageDialog_Loaded(object sender, RoutedEventArgs e)
        {
            
            this.MaxWidth = 600;
            this.MaxHeight = 240;
        }
    }
}
