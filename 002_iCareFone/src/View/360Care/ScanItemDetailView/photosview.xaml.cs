/*
 * Shows a photo-cleaning screen with a delete tab and a compress tab; the compress tab shows two
 * images, built from a compress item's local and compressed files, along with their formatted
 * sizes. The shared Photos view model from ViewModelLocator supplies the current, next and
 * previous compress items. Each time an item is shown, IMG1_SizeChanged runs to reset the zoom.
 * Dragging, wheel zooming and the zoom buttons all change one TransformGroup resource named
 * Imageview, whose scale and translate are clamped to bounds kept in fields. IMG1_SizeChanged fits
 * the image to BackFrame and sets those bounds, and DowheelZoom recomputes the lower translate
 * bounds after each scale change.
 */
using iCareFone.Manager;
using iCareFone.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Tenorshare.Util;
using Tenorshare.UI.Navigation;
using WebLogWrapper;
using ScanItemDetailViewModel = iCareFone.ViewModel.ScanItemDetailViewModel;

namespace iCareFone.View._360Care.ScanItemDetailView
{
    /// <summary>
    /// PhotosView.xaml 的交互逻辑
    /// </summary>
    public partial class PhotosView : UserControl
    {
        #region Filed

        /// <summary>
        /// Last drag position relative to the dragged ContentControl; it is set on left button down
        /// and cleared on release, and Domousemove reads its Value only after MouseMove has checked
        /// HasValue.
        /// </summary>
        private Point? mouseXY = null;
        /// <summary>
        /// The Max bounds are set only in IMG1_SizeChanged from the size difference between IMG1
        /// and BackFrame; the Min bounds depend on the current scale, so both IMG1_SizeChanged and
        /// DowheelZoom recompute them.
        /// </summary>
        private double TranslateTransformMaxX;
        private double TranslateTransformMinX;
        private double TranslateTransformMaxY;
        private double TranslateTransformMinY;
        /// <summary>
        /// ScaleTransformMin is the fit scale and ScaleTransformMax is the source-to-displayed
        /// height ratio, both set in IMG1_SizeChanged; like the translate bounds they stay 0 until
        /// that method gets past its size guard.
        /// </summary>
        private double ScaleTransformMin;
        private double ScaleTransformMax;

        #endregion

        #region Ctor

        public PhotosView()
        {
            this.InitializeComponent();
            // Handlers below also query this same Photos instance directly rather than through the
            // DataContext.
            this.DataContext = ViewModelLocator.GetInstance().Photos;
        }

        #endregion

        //切换Tab页
        private void radioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Hidden, unlike Collapsed, keeps the inactive grid's layout space reserved, so
            // switching tabs does not reflow the layout.
            if (radioButton_Compress.IsChecked == true)
            {
                grid_Compress.Visibility = Visibility.Visible;
                grid_Delete.Visibility = Visibility.Hidden;
            }
            else if (radioButton_Delete.IsChecked == true)
            {
                grid_Compress.Visibility = Visibility.Hidden;
                grid_Delete.Visibility = Visibility.Visible;
            }
        }

        private void btn_Delete_Click(object sender, RoutedEventArgs e)
        {
            // The operation is logged before navigation starts.
            WebLogHelper.WriteWebLog(UserOperation.CleanerPhotoDelete);
            LinkCommands.NavigateLink.Execute("View/360Care/ScanItemDetailView/Photo/BackupAndDeletePhotoView.xaml|_360CareMainFrame|LeftReplace", null);
        }

        private void btn_back_Click(object sender, RoutedEventArgs e)
        {
            LinkCommands.NavigateLink.Execute("View/360Care/ScanView.xaml|_360CareMainFrame|RightReplace", null);
            return;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The delete tab is reselected on every load, whatever tab was active before.
            radioButton_Delete.IsChecked = true;

            ScanItemDetailViewModel.PhotoCompressDisplayItem currItem = ViewModelLocator.GetInstance().Photos.GetCurrentCompressDisplayItem();
            // A null item means there is nothing to compare, so the placeholder image replaces the
            // comparison view.
            if (currItem == null)
            {
                Default_IMG.Visibility = Visibility.Visible;
                IMG.Visibility = Visibility.Collapsed;
            }
            else
            {
                Default_IMG.Visibility = Visibility.Collapsed;
                IMG.Visibility = Visibility.Visible;
                // Both images load from absolute URIs built from the file paths' FullName, and the
                // size labels come from each path's Length.
                IMG1.Source = new BitmapImage(new Uri(currItem.localFilePath.FullName, UriKind.Absolute));
                IMG2.Source = new BitmapImage(new Uri(currItem.compressedFilePath.FullName, UriKind.Absolute));
                LeftFileSize.Text = Tenorshare.Util.Common.GetStringFromSize(currItem.localFilePath.Length);
                RightFileSize.Text = Tenorshare.Util.Common.GetStringFromSize(currItem.compressedFilePath.Length);

                // Called directly with null arguments, which the handler never reads, to refit the
                // zoom for the new image; if IMG1 has no laid-out size yet, it stops at its size
                // guard.
                IMG1_SizeChanged(null, null);
            }
        }

        private void btn_Compress_Click(object sender, RoutedEventArgs e)
        {
            // Without a registered locator the click does nothing: no command runs and no
            // navigation happens.
            if (!ViewModelLocator.IsRegisted())
            {
                return;
            }
            // The compress command is started before the frame navigates away.
            ViewModelLocator.GetInstance().Photos.CompressPhotoCommand.Execute(null);
            LinkCommands.NavigateLink.Execute("View/360Care/ScanItemDetailView/Photo/BackupAndCompressPhotoView.xaml|_360CareMainFrame|LeftReplace", null);
        }

        private void IMG1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ContentControl img = sender as ContentControl;
            if (img == null)
            {
                return;
            }
            // Capturing keeps MouseMove and MouseLeftButtonUp coming to this control while the
            // pointer is dragged outside it.
            img.CaptureMouse();
            mouseXY = e.GetPosition(img);
        }

        private void IMG1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ContentControl img = sender as ContentControl;
            if (img == null)
            {
                return;
            }
            // Only an actual release ends the drag.
            if (e.ButtonState != MouseButtonState.Released)
            {
                return;
            }
            img.ReleaseMouseCapture();
            // Clearing the point ends the drag, because MouseMove requires HasValue.
            mouseXY = null;
        }

        private void IMG1_MouseMove(object sender, MouseEventArgs e)
        {
            ContentControl img = sender as ContentControl;
            if (img == null)
            {
                return;
            }
            // Panning requires the left button held, a positive X+Y in window coordinates, and a
            // drag begun on this control.
            if (e.LeftButton == MouseButtonState.Pressed && e.GetPosition(null).X + e.GetPosition(null).Y > 0 && mouseXY.HasValue)
            {
                Domousemove(img, e);
            }
        }

        private void Domousemove(ContentControl img, MouseEventArgs e)
        {
            // The group must hold the ScaleTransform at index 0 and the TranslateTransform at
            // index 1, or these casts throw.
            TransformGroup transformGroup = IMG.FindResource("Imageview") as TransformGroup;
            TranslateTransform translateTransform = (TranslateTransform)transformGroup.Children[1];
            ScaleTransform scaleTransform = (ScaleTransform)transformGroup.Children[0];


            Point point = e.GetPosition(img);
            // The offset moves by the pointer's movement since the last event: offset 10, last X
            // 100, current X 120 gives 30.
            double x = translateTransform.X - (mouseXY.Value.X - point.X);
            // Clamping to the bounds applies the Min check last, so Min wins if the bounds ever
            // cross.
            if (x > TranslateTransformMaxX)
            {
                x = TranslateTransformMaxX;
            }
            if (x < TranslateTransformMinX)
            {
                x = TranslateTransformMinX;
            }
            translateTransform.X = x;

            double y = translateTransform.Y - (mouseXY.Value.Y - point.Y);
            if (y > TranslateTransformMaxY)
            {
                y = TranslateTransformMaxY;
            }
            if (y < TranslateTransformMinY)
            {
                y = TranslateTransformMinY;
            }
            translateTransform.Y = y;

            // Storing the current point makes the next move event add only the new movement.
            mouseXY = point;
        }

        private void IMG1_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            ContentControl img = sender as ContentControl;
            if (img == null)
            {
                return;
            }
            Point point = e.GetPosition(img);

            var transformGroup = (TransformGroup)IMG.FindResource("Imageview");
            // A standard wheel notch of 120 becomes 0.12; negative values zoom out.
            double delta = (double)e.Delta * 0.001;
            DowheelZoom(transformGroup, point, delta);
        }

        private void DowheelZoom(TransformGroup group, Point point, double delta)
        {
            // The point is mapped back to unscaled, untranslated content coordinates with the
            // transform as it is before the change, so that content point can be kept under the
            // pointer below.
            Point position = group.Inverse.Transform(point);

            ScaleTransform scaleTransform = (ScaleTransform)group.Children[0];
            double zoom = 0;
            // Zoom out divides by (1 - delta) while zoom in multiplies by (1 + delta), so one
            // notch each way cancels: 1.0 becomes 1.12 and 1.12 / 1.12 returns to 1.0.
            if (delta < 0)
            {
                zoom = scaleTransform.ScaleY * 1 / (1 - delta);//缩小
            }
            else
            {
                zoom = scaleTransform.ScaleX * (1 + delta);//放大
            }

            // The Min check comes last, so the fit scale wins over the source ratio when the fit
            // scale is the larger.
            if (zoom > ScaleTransformMax)
            {
                zoom = ScaleTransformMax;
            }
            if (zoom < ScaleTransformMin)
            {
                zoom = ScaleTransformMin;
            }
            // Both axes always share one value, so the image keeps its aspect ratio.
            scaleTransform.ScaleY = scaleTransform.ScaleX = zoom;

            // Only the Min bounds depend on scale; the Max bounds keep the values from
            // IMG1_SizeChanged.
            TranslateTransformMinY = (this.BackFrame.ActualHeight + this.IMG1.ActualHeight) / 2.0 - scaleTransform.ScaleY * IMG1.ActualHeight;
            TranslateTransformMinX = (this.BackFrame.ActualWidth + this.IMG1.ActualWidth) / 2.0 - scaleTransform.ScaleY * IMG1.ActualWidth;

            TranslateTransform translateTransform = (TranslateTransform)group.Children[1];
            // Because scale applies before translate, an offset of point minus content times scale
            // keeps the anchor in place, for example 200 - 100 * 1.5 = 50, before clamping.
            double x = -1 * (position.X * scaleTransform.ScaleX - point.X);
            if (x > TranslateTransformMaxX)
            {
                x = TranslateTransformMaxX;
            }
            if (x < TranslateTransformMinX)
            {
                x = TranslateTransformMinX;
            }
            translateTransform.X = x;

            double y = -1 * (position.Y * scaleTransform.ScaleY - point.Y);
            if (y > TranslateTransformMaxY)
            {
                y = TranslateTransformMaxY;
            }
            if (y < TranslateTransformMinY)
            {
                y = TranslateTransformMinY;
            }
            translateTransform.Y = y;
        }

        private void IMG1_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            TransformGroup transformGroup = IMG.FindResource("Imageview") as TransformGroup;
            ScaleTransform scaleTransform = (ScaleTransform)transformGroup.Children[0];
            TranslateTransform translateTransform = (TranslateTransform)transformGroup.Children[1];
            // The guard runs before any division by IMG1's size; on return every bound keeps its
            // previous value.
            if (this.IMG1.ActualHeight <= 0 || IMG1.ActualWidth <= 0)
            {
                return;
            }
            // Max offsets are half the size difference between IMG1 and BackFrame.
            TranslateTransformMaxX = (this.IMG1.ActualWidth - this.BackFrame.ActualWidth) / 2.0;
            TranslateTransformMaxY = (this.IMG1.ActualHeight - this.BackFrame.ActualHeight) / 2.0;

            // A short image is scaled to BackFrame's height, else a narrow one to its width, else
            // the scale stays as it was; BackFrame 400x300 and IMG1 500x200 give 300 / 200 = 1.5.
            if (this.IMG1.ActualHeight < this.BackFrame.ActualHeight)
            {
                scaleTransform.ScaleX = scaleTransform.ScaleY = this.BackFrame.ActualHeight / this.IMG1.ActualHeight;
            }
            else if (this.IMG1.ActualWidth < this.BackFrame.ActualWidth)
            {
                scaleTransform.ScaleX = scaleTransform.ScaleY = this.BackFrame.ActualWidth / this.IMG1.ActualWidth;
            }
            // The starting offsets equal the Max bounds: 50 and -50 in that example.
            translateTransform.X = (this.IMG1.ActualWidth - this.BackFrame.ActualWidth) / 2.0;
            translateTransform.Y = (this.IMG1.ActualHeight - this.BackFrame.ActualHeight) / 2.0;

            // Zoom out stops at the fit scale and zoom in at the source height over the displayed
            // height, such as 1000 / 200 = 5.
            ScaleTransformMin = scaleTransform.ScaleX;
            ScaleTransformMax = IMG1.Source.Height / IMG1.ActualHeight;

            // Continuing the example, MinY = 250 - 1.5 * 200 = -50 equals MaxY, so vertical
            // panning is locked at the fit scale, while MinX = 450 - 750 = -300.
            TranslateTransformMinY = (this.BackFrame.ActualHeight + this.IMG1.ActualHeight) / 2.0 - scaleTransform.ScaleY * IMG1.ActualHeight;
            TranslateTransformMinX = (this.BackFrame.ActualWidth + this.IMG1.ActualWidth) / 2.0 - scaleTransform.ScaleY * IMG1.ActualWidth;
        }

        private void btn_Next_Click(object sender, RoutedEventArgs e)
        {
            // The next item gets the same placeholder-or-refresh handling as on load.
            ScanItemDetailViewModel.PhotoCompressDisplayItem currItem = ViewModelLocator.GetInstance().Photos.GetNextCompressDisplayItem();
            if (currItem == null)
            {
                Default_IMG.Visibility = Visibility.Visible;
                IMG.Visibility = Visibility.Collapsed;
            }
            else
            {
                Default_IMG.Visibility = Visibility.Collapsed;
                IMG.Visibility = Visibility.Visible;
                IMG1.Source = new BitmapImage(new Uri(currItem.localFilePath.FullName, UriKind.Absolute));
                IMG2.Source = new BitmapImage(new Uri(currItem.compressedFilePath.FullName, UriKind.Absolute));
                LeftFileSize.Text = Tenorshare.Util.Common.GetStringFromSize(currItem.localFilePath.Length);
                RightFileSize.Text = Tenorshare.Util.Common.GetStringFromSize(currItem.compressedFilePath.Length);

                IMG1_SizeChanged(null, null);
            }
        }

        private void btn_Smaller_Click(object sender, RoutedEventArgs e)
        {
            // The sender itself must be a ContentControl, otherwise the click does nothing.
            ContentControl img = sender as ContentControl;
            if (img == null)
            {
                return;
            }

            TransformGroup transformGroup = IMG.FindResource("Imageview") as TransformGroup;
            ScaleTransform scaleTransform = (ScaleTransform)transformGroup.Children[0];

            // The anchor is half the sender's size times the current ScaleX, used for both axes.
            Point point = new Point(img.ActualWidth / 2.0 * scaleTransform.ScaleX, img.ActualHeight / 2.0 * scaleTransform.ScaleX);

            // A fixed -0.1 step takes scale 1.0 to 1 / 1.1, about 0.909.
            double delta = -0.1;
            DowheelZoom(transformGroup, point, delta);
        }

        private void btn_Larger_Click(object sender, RoutedEventArgs e)
        {
            ContentControl img = sender as ContentControl;
            if (img == null)
            {
                return;
            }
            TransformGroup transformGroup = IMG.FindResource("Imageview") as TransformGroup;
            ScaleTransform scaleTransform = (ScaleTransform)transformGroup.Children[0];

            Point point = new Point(img.ActualWidth / 2.0 * scaleTransform.ScaleX, img.ActualHeight / 2.0 * scaleTransform.ScaleX);

            // A fixed 0.1 step takes 1.0 to 1.1, which the smaller button exactly undoes.
            double delta = 0.1;
            DowheelZoom(transformGroup, point, delta);
        }

        private void btn_Previous_Click(object sender, RoutedEventArgs e)
        {
            // The previous item gets the same placeholder-or-refresh handling as on load.
            ScanItemDetailViewModel.PhotoCompressDisplayItem currItem = ViewModelLocator.GetInstance().Photos.GetPreviousCompressDisplayItem();
            if (currItem == null)
            {
                Default_IMG.Visibility = Visibility.Visible;
                IMG.Visibility = Visibility.Collapsed;
            }
            else
            {
                Default_IMG.Visibility = Visibility.Collapsed;
                IMG.Visibility = Visibility.Visible;
                IMG1.Source = new BitmapImage(new Uri(currItem.localFilePath.FullName, UriKind.Absolute));
                IMG2.Source = new BitmapImage(new Uri(currItem.compressedFilePath.FullName, UriKind.Absolute));
                LeftFileSize.Text = Tenorshare.Util.Common.GetStringFromSize(currItem.localFilePath.Length);
                RightFileSize.Text = Tenorshare.Util.Common.GetStringFromSize(currItem.compressedFilePath.Length);

                IMG1_SizeChanged(null, null);
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
