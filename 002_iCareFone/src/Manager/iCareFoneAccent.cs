/*
 * An accent that also carries a preview image, its base colour brush and a background opacity.
 * ThemeManager builds one per theme folder.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Tenorshare.UI;

namespace iCareFone.Manager
{
    public class iCareFoneAccent : Accent
    {
        public BitmapImage Thumbnail { get; set; }

        public SolidColorBrush AccentColorBrush { get; set; }

        /// <summary>
        /// Starts at 0. ChangeAccentOpacity stores a fraction here, which BaseDialog reads when it
        /// loads.
        /// </summary>
        public double AccentBgOpacity { get; set; }

        public iCareFoneAccent(string name, Uri resourceAddress, BitmapImage thumbnail, SolidColorBrush accentColorBrush)
            : base(name, resourceAddress)
        {
            this.Thumbnail = thumbnail;
            this.AccentColorBrush = accentColorBrush;
        }
    }
}
