/*
 * Code-behind for a photo list where the user picks photos to back up and remove. It binds to the
 * shared Photos view model from ViewModelLocator. Photos are selected by clicks, by the select-all
 * box, or by dragging a rubber-band rectangle drawn in Select_Area. MouseMove and MouseUp share
 * Start_Point, where (0,0) means no drag is under way, and SelectionChanged copies each list
 * selection change onto the photo's IsSelected. Images load lazily: when the list loads or
 * scrolls, each realized container with no image source asks LoadPhotoDataCommand for its data.
 * Confirming the start button runs the backup-and-delete command and moves on to the compress
 * view.
 */
using iCareFone.ViewModel;
using System;
using Tenorshare.UI.Navigation;
using System.Windows;
using System.Windows.Controls;
using Tenorshare.UI.Controls;
using System.Windows.Automation.Peers;
using Tenorshare.UI.Command;
using System.Windows.Media;
using System.Windows.Input;
using ScanItemDetailViewModel = iCareFone.ViewModel.ScanItemDetailViewModel;

namespace iCareFone.View._360Care.ScanItemDetailView.Photo
{
    using MessageBox = iCareFone.MessageBox;

    /// <summary>
    /// Interaction logic for BackupAndDeletePhotoView.xaml
    /// </summary>
    public partial class BackupAndDeletePhotoView : UserControl
    {
        /// <summary>
        /// Anchor of the current drag in list coordinates; (0,0) means no drag has begun, and
        /// MouseUp puts it back to that.
        /// </summary>
        private Point Start_Point;

        public BackupAndDeletePhotoView()
        {
            InitializeComponent();
            // The Photos view model is one shared instance, so its selection flags outlive this
            // view; the loop below clears them.
            this.DataContext =ViewModelLocator.GetInstance().Photos;
            // Each visit shows the list with nothing selected, so no photo stays selected unseen.
            foreach (ScanItemDetailViewModel.PhotosSelectedItem item in ViewModelLocator.GetInstance().Photos.PhotoList)
            {
                item.IsSelected = false;
            }
        }

        private void btn_back_Click(object sender, RoutedEventArgs e)
        {
            // The navigation string holds the target page, the frame _360CareMainFrame and a third
            // part, RightReplace, separated by '|'.
            LinkCommands.NavigateLink.Execute("View/360Care/ScanItemDetailView/PhotosView.xaml|_360CareMainFrame|RightReplace", null);
        }

        private void Btn_Start_Click(object sender, RoutedEventArgs e)
        {
            // Without a registered ViewModelLocator the click does nothing, and no dialog is
            // shown.
            if (!ViewModelLocator.IsRegisted())
                return;

            MessageBox.MessageDialogResult res;
            // More than one selected photo gets the plural wording; zero or one gets the singular.
            if (ViewModelLocator.GetInstance().Photos.SelectedCount > 1)
            {
                res = MessageBox.MessageDialog.Show(Application.Current.MainWindow, MessageBox.MessageDialogType.QuestionWithYesNoTemplate, "Are you sure you want to remove the selected items?");
            }
            else
            {
                res = MessageBox.MessageDialog.Show(Application.Current.MainWindow, MessageBox.MessageDialogType.QuestionWithYesNoTemplate, "Are you sure you want to remove the selected item?");
            }
            if (res == MessageBox.MessageDialogResult.Yes)
            {
                // The command is executed first, then the view navigates, so the compress view
                // opens after the backup-and-delete has been started.
                ViewModelLocator.GetInstance().Photos.BackupAndDeleteCommand.Execute(null);
                //显示压缩界面
                LinkCommands.NavigateLink.Execute("View/360Care/ScanItemDetailView/Photo/BackupAndCompressPhotoView.xaml|_360CareMainFrame|LeftReplace", null);
            }
        }
        private void PART_PhotoList_ScrollChanged(object sender, RoutedEventArgs e)
        {

            // The Loaded handler also calls this, with null arguments; with no items, or before
            // the control is loaded, there are no containers to check.
            if (PART_PhotoList.Items.Count == 0 || !this.IsLoaded)
                return;

            // Only realized containers are children of the virtualizing panel, so the loop touches
            // just the photos currently generated, not the whole list.
            iCareFone.Controls.VirtualizingWrapPanel _virtualPanel = VisualTreeHelperEx.GetChildObject<iCareFone.Controls.VirtualizingWrapPanel>(PART_PhotoList);

            if (_virtualPanel != null)
            {
                for (int i = _virtualPanel.Children.Count - 1; i >= 0; i--)
                {
                    Image image = VisualTreeHelperEx.GetChildObject<Image>((ListBoxItem)_virtualPanel.Children[i], "PART_Image");

                    // A missing image source marks a photo not yet loaded; the container's
                    // DataContext, the photo entry, is handed to the view model's load command.
                    if (image.Source == null)
                    {
                        ViewModelLocator.GetInstance().Photos.LoadPhotoDataCommand.Execute((_virtualPanel.Children[i] as Control).DataContext);
                    }
                }

            }

        }

        private void PART_PhotoList_Loaded(object sender, RoutedEventArgs e)
        {
            ListBoxAutomationPeer _peer = new ListBoxAutomationPeer(PART_PhotoList);
            // The ListBox's ScrollViewer is reached through its automation peer's scroll pattern,
            // whose owner is that ScrollViewer.
            ScrollViewerAutomationPeer _scrollperr = _peer.GetPattern(PatternInterface.Scroll) as ScrollViewerAutomationPeer;
            ScrollViewer _sc = (_scrollperr.Owner as ScrollViewer);
            _sc.ScrollToTop();
            // After scrolling to the top, the first visible containers get their photos at once
            // instead of waiting for a scroll event.
            this.PART_PhotoList_ScrollChanged(null, null);
        }

        private void PART_ScrollContentPresenter_MouseMove(object sender, MouseEventArgs e)
        {

            // Only drags with the left button held draw the selection rectangle.
            if (e.LeftButton != MouseButtonState.Pressed)
                return;

            if (!(sender is ListBox))
                return;

            ListBox _scp = sender as ListBox;
            Point _pt = e.GetPosition(_scp);

            // First move of a drag: record the anchor, show a zero-size rectangle there and
            // capture the mouse so that moves outside the list still arrive here.
            if (Start_Point.Equals(new Point(0, 0)))
            {
                Start_Point = e.GetPosition(_scp);
                Select_Area.Visibility = Visibility.Visible;
                Select_Area.Width = 0;
                Select_Area.Height = 0;
                Select_Area.Margin = new Thickness(Start_Point.X, Start_Point.Y, 0, 0);
                _scp.CaptureMouse();
            }

            // posX and posY are the smaller and larger X, posZ and posW the smaller and larger Y.
            // Example: anchor (50,40) and pointer (20,90) give posX 20, posY 50, posZ 40 and posW
            // 90, so a 30 by 50 rectangle whose top-left is (20,40).
            double posX = _pt.X < Start_Point.X ? _pt.X : Start_Point.X;
            double posY = _pt.X > Start_Point.X ? _pt.X : Start_Point.X;
            double posZ = _pt.Y < Start_Point.Y ? _pt.Y : Start_Point.Y;
            double posW = _pt.Y > Start_Point.Y ? _pt.Y : Start_Point.Y;

            Select_Area.Width = posY - posX;
            Select_Area.Height = posW - posZ;
            Select_Area.Margin = new Thickness(posX, posZ, 0, 0);

            // Once the rectangle covers more than 100 square units, a drag without modifiers
            // clears the selection on every move, so items the rectangle has left become
            // deselected. With exactly Ctrl or exactly Shift held, swept items add to the earlier
            // selection. Ctrl and Shift held together match neither test, so they also clear it.
            if (Select_Area.Width * Select_Area.Height > 100 && System.Windows.Forms.Control.ModifierKeys != System.Windows.Forms.Keys.Control && System.Windows.Forms.Control.ModifierKeys != System.Windows.Forms.Keys.Shift)
            {
                this.PART_PhotoList.UnselectAll();
            }

            RectangleGeometry rg = new RectangleGeometry(new Rect(posX, posZ, Select_Area.Width, Select_Area.Height));
            GeometryHitTestParameters hitParams = new GeometryHitTestParameters(rg);
            HitTestResultCallback htrc = (HitTestResult rsl) => { return HitTestResultBehavior.Continue; };
            // The filter sees each visual within the rectangle geometry and selects any
            // ListBoxItem. Returning Continue lets the test go on into children and later items,
            // and the result callback never stops it either.
            HitTestFilterCallback filter = (DependencyObject obj) =>
            {
                if (obj is ListBoxItem)
                {
                    (obj as ListBoxItem).IsSelected = true;
                }
                return HitTestFilterBehavior.Continue;
            };
            VisualTreeHelper.HitTest(_scp, filter, htrc, hitParams);
        }

        private void PART_ScrollContentPresenter_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Only a left-button release ends a drag.
            if (e.ChangedButton != MouseButton.Left)
                return;

            if (!(sender is ListBox))
                return;

            ListBox _scp = sender as ListBox;

            Select_Area.Visibility = Visibility.Collapsed;

            bool exitItem = false;

            // Point hit test at the release position: exitItem turns true if a ListBoxItem lies
            // under the pointer, and the test stops there.
            PointHitTestParameters hitTestParams = new PointHitTestParameters(e.GetPosition(_scp));

            HitTestResultCallback htrc = (result) =>
            {
                return HitTestResultBehavior.Stop;
            };

            HitTestFilterCallback filter = (x) =>
            {
                if (x is ListBoxItem)
                {
                    exitItem = true;
                    return HitTestFilterBehavior.Stop;
                }
                else
                {
                    return HitTestFilterBehavior.Continue;
                }
            };

            VisualTreeHelper.HitTest(_scp, filter, htrc, hitTestParams);

            // If Start_Point is still (0,0), no drag began and this was a plain click. A click on
            // empty space clears the selection; a click on an item is left to the list.
            if (!exitItem && Start_Point.Equals(new Point(0, 0)))
            {
                this.PART_PhotoList.UnselectAll();
            }

            // Reset the anchor so the next drag starts fresh, then release the mouse capture taken
            // in MouseMove.
            Start_Point = new Point(0, 0);

            _scp.ReleaseMouseCapture();

        }

        /// <summary>
        /// Keeps each photo's IsSelected in step with the list's selection, which also holds the
        /// photos that have no container.
        /// </summary>
        private void PART_PhotoList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (ScanItemDetailViewModel.PhotosSelectedItem item in e.RemovedItems)
            {
                item.IsSelected = false;
            }
            foreach (ScanItemDetailViewModel.PhotosSelectedItem item in e.AddedItems)
            {
                item.IsSelected = true;
            }
        }

        private void cb_selectAll_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so an indeterminate state counts as unchecked. Both
            // calls raise SelectionChanged, which updates IsSelected on the affected photos.
            if (cb_selectAll.IsChecked == true)
            {
                this.PART_PhotoList.SelectAll();
            }
            else
            {
                this.PART_PhotoList.UnselectAll();
            }
        }
    }
}
