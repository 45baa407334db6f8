// Stand-in for Tenorshare.UI's navigation commands: NavigateLink shows a page in a
// TenorshareFrame.
using System;
using System.Windows;
using Tenorshare.UI.Controls;

namespace Tenorshare.UI.Navigation
{
    public static class LinkCommands
    {
        public static readonly NavigateLinkCommand NavigateLink = new NavigateLinkCommand();
    }

    public class NavigateLinkCommand
    {
        /// <summary>
        /// The parameter is "page uri|frame name|transition". The frame of that name in the main
        /// window shows the page, or the target when no such frame is found. The transition only
        /// names an animation, and none is played.
        /// </summary>
        public void Execute(object parameter, IInputElement target)
        {
            string[] parts = ((string)parameter).Split('|');
            TenorshareFrame frame = null;
            if (parts.Length > 1 && Application.Current != null && Application.Current.MainWindow != null)
            {
                frame = Application.Current.MainWindow.GetChildObject<TenorshareFrame>(parts[1]);
            }
            if (frame == null)
            {
                frame = target as TenorshareFrame;
            }
            if (frame != null)
            {
                frame.Source = new Uri(parts[0], UriKind.Relative);
            }
        }
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Uri source)
        {
            this.Source = source;
        }

        public Uri Source { get; private set; }
    }
}
