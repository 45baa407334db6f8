// Stand-in for Tenorshare.UI's TenorshareFrame: shows the page that its Source names.
using System;
using System.Windows;
using System.Windows.Controls;
using Tenorshare.UI.Navigation;

namespace Tenorshare.UI.Controls
{
    public class TenorshareFrame : ContentControl
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(Uri), typeof(TenorshareFrame),
            new PropertyMetadata(null, OnSourceChanged));

        public event EventHandler<NavigationEventArgs> Navigated;

        /// <summary>
        /// A XAML page of the program, relative to its root, such as "View/Page.xaml". Setting the
        /// page already shown keeps it as it is.
        /// </summary>
        public Uri Source
        {
            get { return (Uri)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TenorshareFrame frame = (TenorshareFrame)d;
            if (Equals(e.OldValue, e.NewValue))
            {
                return;
            }
            frame.Content = e.NewValue == null ? null : Application.LoadComponent((Uri)e.NewValue);
            if (frame.Navigated != null)
            {
                frame.Navigated(frame, new NavigationEventArgs(frame.Source));
            }
        }
    }
}
