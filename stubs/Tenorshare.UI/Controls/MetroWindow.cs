// Stand-in for Tenorshare.UI's MetroWindow: a window that shows its Flyouts over its content.
using System.Windows;

namespace Tenorshare.UI.Controls
{
    public class MetroWindow : Window
    {
        public static readonly DependencyProperty FlyoutsProperty = DependencyProperty.Register("Flyouts", typeof(FlyoutsControl), typeof(MetroWindow),
            new PropertyMetadata(null, OnFlyoutsChanged));

        static MetroWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MetroWindow), new FrameworkPropertyMetadata(typeof(MetroWindow)));
        }

        public FlyoutsControl Flyouts
        {
            get { return (FlyoutsControl)GetValue(FlyoutsProperty); }
            set { SetValue(FlyoutsProperty, value); }
        }

        /// <summary>
        /// The flyouts are logical children of the window, so they inherit its data context and
        /// find its resources.
        /// </summary>
        private static void OnFlyoutsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MetroWindow window = (MetroWindow)d;
            if (e.OldValue != null)
            {
                window.RemoveLogicalChild(e.OldValue);
            }
            if (e.NewValue != null)
            {
                window.AddLogicalChild(e.NewValue);
            }
        }
    }
}
