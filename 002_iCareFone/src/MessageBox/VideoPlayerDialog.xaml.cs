/*
 * Plays one media file with play and pause, 5-second skips, a seek slider and a time readout, and
 * resizes the window to fit video content. SetMediaUrl must set the source before the window
 * loads, because Play does nothing without one and LoadedBehavior is Manual. A one-second
 * DispatcherTimer runs only while playing and copies the media position into the slider and the
 * text. When the media opens, the slider range becomes the duration. Video resizes and re-centers
 * the window, while audio-only content shows an image instead. The window closes when playback
 * ends or fails.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Tenorshare.UI.Command;

namespace iCareFone.MessageBox
{
    public partial class VideoPlayerDialog
    {
        /// <summary>
        /// Ticks once a second. It is started by Play and stopped by Pause, by the end of playback,
        /// and by closing the window.
        /// </summary>
        readonly DispatcherTimer timer = new DispatcherTimer();

        public VideoPlayerDialog()
        {
            InitializeComponent();
            this.DataContext = this;
            // With Manual, the element starts only through Play, so the play and pause buttons
            // stay in step with the real state.
            this.mediaElement1.LoadedBehavior = MediaState.Manual;
            this.mediaElement1.MediaOpened += MediaElement1MediaOpened;
            this.mediaElement1.MediaFailed += MediaElement1MediaFailed;
            this.timer.Tick += TimerTick;
            this.timer.Interval = TimeSpan.FromSeconds(1);
            this.Closed += (s, e) => timer.Stop();
            this.Owner = App.Current.MainWindow;
        }

        void MediaElement1MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            // Shows the message owned by this player and closes the player after it is dismissed.
            MessageDialog.Show(this, MessageDialogType.InformationWithOKTemplate, "Media open failed.Media format is not supported or Windows Media Player is not installed.");
            this.Close();
        }

        void MediaElement1MediaOpened(object sender, RoutedEventArgs e)
        {
            // When the duration is unknown, the slider maximum is left unchanged.
            if (this.mediaElement1.NaturalDuration.HasTimeSpan)
            {
                this.ProgressSlider.Maximum = this.mediaElement1.NaturalDuration.TimeSpan.TotalSeconds;
            }
            if (this.mediaElement1.HasVideo)
            {
               
                this.mediaElement1.Visibility = Visibility.Visible;
                this.MediaImage.Visibility = Visibility.Hidden;

                var old_width = this.Width;
                var old_height = this.Height;
                // The 6 and 85 added here are subtracted again below, so the media element gets
                // the window size minus those margins. For example, a 320x240 video gives 326 and
                // 325, raised to 640 and 445, so the element is 634 by 360. A 1280x720 video on a
                // 1920x1040 work area gives a 1286 by 805 window and a 1280 by 720 element.
                double w = this.mediaElement1.NaturalVideoWidth +6 ;
                if (w < 640)
                {
                    w = 640;
                }
                else if (w > SystemParameters.WorkArea.Width)
                {
                    w = SystemParameters.WorkArea.Width;
                }
                this.Width = w;
                double h = this.mediaElement1.NaturalVideoHeight + 85;
                if (h < 445)
                {
                    h = 445;
                }
                else if (h > SystemParameters.WorkArea.Height)
                {
                    h = SystemParameters.WorkArea.Height;
                }
                this.Height = h;
                this.mediaElement1.Width = this.Width - 6;
                this.mediaElement1.Height = this.Height - 85;
                this.ProgressSlider.Width = this.mediaElement1.Width;
                // Shifts the window by half its growth to keep the old center. For example, Left
                // 300 with a width going from 640 to 1286 becomes 300 - 323 = -23.
                this.Left = (old_width - this.Width) / 2 + this.Left;
                this.Top = (old_height - this.Height) / 2 + this.Top;
                // Any edge outside the work area snaps that axis to 0, so the -23 above becomes 0.
                if (this.Left < 0 || this.Left + this.Width > SystemParameters.WorkArea.Width)
                {
                    this.Left = 0;
                }
                if (this.Top < 0 || this.Top + this.Height > SystemParameters.WorkArea.Height)
                {
                    this.Top = 0;
                }
            }
            else
            {
                this.MediaImage.Visibility = Visibility.Visible;
                this.mediaElement1.Visibility = Visibility.Hidden;
            }
        }
        

        void TimerTick(object sender, EventArgs e)
        {
            if (this.mediaElement1.NaturalDuration.HasTimeSpan)
            {
                // Minutes come from total seconds divided by 60, and "#00" pads to at least two
                // digits. For example, a position of 125.4 s and a duration of 3725 s show as
                // 02:05/62:05.
                this.ProgressText.Text = string.Format("{0:#00}:{1:#00}/{2:#00}:{3:#00}", (int)(this.mediaElement1.Position.TotalSeconds / 60),this.mediaElement1.Position.Seconds % 60, (int)(this.mediaElement1.NaturalDuration.TimeSpan.TotalSeconds / 60),(int)(this.mediaElement1.NaturalDuration.TimeSpan.TotalSeconds % 60));
                this.ProgressSlider.ValueChanged -= ProgressSlider_ValueChanged;
                this.ProgressSlider.Value = this.mediaElement1.Position.TotalSeconds;
                this.ProgressSlider.ValueChanged += ProgressSlider_ValueChanged;
            }
        }

        public void SetMediaUrl(string url)
        {
            // new Uri needs an absolute path or URI; a relative string throws UriFormatException.
            // Only the file name part of the path is shown as the title.
            this.mediaElement1.Source = new Uri(url);
            this.MediaTitle.Text = (new FileInfo(url)).Name;
        }

       
        private void menu_play_Click(object sender, RoutedEventArgs e)
        {
            Play();
        }
        private void menu_pause_Click(object sender, RoutedEventArgs e)
        {
            Pause();
        }

        private void mediaElement1_MediaEnded(object sender, RoutedEventArgs e)
        {
            // Stops the timer before closing so no further tick updates the slider.
            timer.Stop();
            this.Close();
        }

        private void ProgressSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // TimerTick moves the slider with this handler detached, so playback is not sought
            // back to its own position every second.
            mediaElement1.Position = TimeSpan.FromSeconds(e.NewValue);
            this.ProgressText.Text = string.Format("{0:#00}:{1:#00}/{2:#00}:{3:#00}", (int)(this.mediaElement1.Position.TotalSeconds / 60), this.mediaElement1.Position.Seconds % 60, (int)(this.mediaElement1.NaturalDuration.TimeSpan.TotalSeconds / 60), (int)(this.mediaElement1.NaturalDuration.TimeSpan.TotalSeconds % 60));
        }

        private void iCareFoneVideoPlayerDialog_Loaded(object sender, RoutedEventArgs e)
        {
            Play();
        }

        private void Play()
        {
            // Without a source or before the element is initialized, play and pause change
            // nothing: the buttons and the timer stay as they are.
            if (this.mediaElement1.Source == null) return;
            if (!this.mediaElement1.IsInitialized) return;
            this.mediaElement1.Play();
            // Which button is visible doubles as the play state that the mouse-down toggle reads.
            this.menu_play.Visibility = Visibility.Hidden;
            this.menu_pause.Visibility = Visibility.Visible;
            timer.Start();
        }

        private void Pause()
        {
            if (this.mediaElement1.Source == null) return;
            if (!this.mediaElement1.IsInitialized) return;
            this.mediaElement1.Pause();
            this.menu_play.Visibility = Visibility.Visible;
            this.menu_pause.Visibility = Visibility.Hidden;
            timer.Stop();
        }

        private void mediaElement1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only the left button toggles. A visible play button means playback is paused, so the
            // click resumes it; otherwise it pauses.
            if (e.ChangedButton != MouseButton.Left) return;
            if(this.menu_play.Visibility == Visibility.Visible) Play();
            else Pause();
        }

        private void menu_next_Click(object sender, RoutedEventArgs e)
        {
            if (this.mediaElement1.Source == null) return;
            if (!this.mediaElement1.IsInitialized) return;
            // Skips 5 seconds ahead. Setting the slider raises ProgressSlider_ValueChanged, which
            // assigns the same position back and refreshes the text.
            this.mediaElement1.Position = this.mediaElement1.Position + TimeSpan.FromSeconds(5);
            ProgressSlider.Value = this.mediaElement1.Position.TotalSeconds;
            this.ProgressText.Text = string.Format("{0:#00}:{1:#00}/{2:#00}:{3:#00}", (int)(this.mediaElement1.Position.TotalSeconds / 60), this.mediaElement1.Position.Seconds % 60, (int)(this.mediaElement1.NaturalDuration.TimeSpan.TotalSeconds / 60), (int)(this.mediaElement1.NaturalDuration.TimeSpan.TotalSeconds % 60));
        }

        private void menu_previous_Click(object sender, RoutedEventArgs e)
        {
            if (this.mediaElement1.Source == null) return;
            if (!this.mediaElement1.IsInitialized) return;
            // Skips 5 seconds back, and the slider follows in the same way as the forward skip.
            this.mediaElement1.Position = this.mediaElement1.Position - TimeSpan.FromSeconds(5);
            ProgressSlider.Value = this.mediaElement1.Position.TotalSeconds;
            this.ProgressText.Text = string.Format("{0:#00}:{1:#00}/{2:#00}:{3:#00}", (int)(this.mediaElement1.Position.TotalSeconds / 60), this.mediaElement1.Position.Seconds % 60, (int)(this.mediaElement1.NaturalDuration.TimeSpan.TotalSeconds / 60), (int)(this.mediaElement1.NaturalDuration.TimeSpan.TotalSeconds % 60));
        }
    }
}
