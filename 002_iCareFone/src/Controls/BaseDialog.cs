/*
 * A base window for dialogs. Each one is owned by the application's main window, opens centred on
 * the screen and can be dragged by pressing the left button on it. Once loaded, it copies the
 * current accent's background opacity into a bindable property.
 */
using System.Windows;
using iCareFone.Manager;
using Tenorshare.UI.Controls;

namespace iCareFone.Controls
{
    public class BaseDialog : MetroWindow
    {
        public static readonly DependencyProperty ContentOpacityProperty = DependencyProperty.Register("ContentOpacity", typeof(double), typeof(BaseDialog), new PropertyMetadata(0.0));

        public BaseDialog()
            : base()
        {
            Owner = Application.Current.MainWindow;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            Loaded += BaseDialog_Loaded;
        }

        private void BaseDialog_Loaded(object sender,RoutedEventArgs e)
        {
            // This needs a current accent, which ThemeManager sets once its Accents list has been
            // read. The value is read only here, so later opacity changes do not reach a dialog
            // that is already open.
            ContentOpacity = ThemeManager.GetCurrentAccent().AccentBgOpacity;
        }

        public double ContentOpacity
        {
            get { return (double)GetValue(ContentOpacityProperty); }
            set { SetValue(ContentOpacityProperty, value); }
        }

        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, hence the check.
            if (e.ButtonState == System.Windows.Input.MouseButtonState.Pressed)
            {
                DragMove();
            }

            base.OnMouseLeftButtonDown(e);
        }
    }
}
