/*
 * Arranges items in a grid of fixed cells that fills rows left to right and scrolls only
 * vertically. Each measure derives the column count from the width, reports the extent and
 * viewport to the ScrollViewer, works out which item indexes the current offset shows, removes
 * containers outside that range and generates the missing ones through the ItemContainerGenerator.
 * Arrange places each child from its item index alone, and scrolling changes offset.Y and asks for
 * a new measure, which realizes the newly visible rows.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace iCareFone.Controls
{
    /// <summary>
    /// Lays items out in rows of cells of ItemWidth by ItemHeight and scrolls vertically. Only the
    /// items in view have containers, so Children holds just those.
    /// </summary>
    public class VirtualizingWrapPanel : VirtualizingPanel, IScrollInfo
    {
        public static readonly DependencyProperty ItemWidthProperty = DependencyProperty.Register("ItemWidth", typeof(double), typeof(VirtualizingWrapPanel),
            new FrameworkPropertyMetadata(120.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty ItemHeightProperty = DependencyProperty.Register("ItemHeight", typeof(double), typeof(VirtualizingWrapPanel),
            new FrameworkPropertyMetadata(120.0, FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>
        /// Pixels moved by a line step; a wheel notch moves three lines, 48.
        /// </summary>
        private const double LineHeight = 16;
        private Size extent;
        private Size viewport;
        /// <summary>
        /// Only Y is ever set; the horizontal offset reported is 0.
        /// </summary>
        private Point offset;

        public double ItemWidth
        {
            get { return (double)GetValue(ItemWidthProperty); }
            set { SetValue(ItemWidthProperty, value); }
        }

        public double ItemHeight
        {
            get { return (double)GetValue(ItemHeightProperty); }
            set { SetValue(ItemHeightProperty, value); }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            ItemsControl owner = ItemsControl.GetItemsOwner(this);
            int count = owner == null ? 0 : owner.Items.Count;
            // An infinite size, as inside an unconstrained parent, falls back to one cell in that
            // direction.
            Size size = new Size(double.IsInfinity(availableSize.Width) ? ItemWidth : availableSize.Width,
                double.IsInfinity(availableSize.Height) ? ItemHeight : availableSize.Height);
            int columns = GetColumns(size.Width);
            // The extent is whole rows: with width 500 and ItemWidth 120 there are 4 columns, and
            // 10 items need 3 rows, so 480 by 360.
            UpdateScrollInfo(size, new Size(columns * ItemWidth, Math.Ceiling((double)count / columns) * ItemHeight));

            // Indexes run from the first row touched by the offset to the end of the last row in
            // view, capped at the item count: offset 130, height 250, cells of 120 and 4 columns
            // give rows 1 to 3, items 4 to 9.
            int first = (int)(offset.Y / ItemHeight) * columns;
            int last = Math.Min(count, (int)Math.Ceiling((offset.Y + size.Height) / ItemHeight) * columns) - 1;
            UIElementCollection children = InternalChildren;
            IItemContainerGenerator generator = ItemContainerGenerator;
            // Walks backwards so that removing a child does not shift the positions still to be
            // checked.
            for (int i = children.Count - 1; i >= 0; i--)
            {
                GeneratorPosition position = new GeneratorPosition(i, 0);
                int index = generator.IndexFromGeneratorPosition(position);
                if (index < first || index > last)
                {
                    generator.Remove(position, 1);
                    RemoveInternalChildRange(i, 1);
                }
            }
            if (first <= last)
            {
                GeneratorPosition start = generator.GeneratorPositionFromIndex(first);
                // An offset of 0 means the first item already has a container at Index; otherwise
                // the new one goes after the realized child at Index, which is -1 when none
                // exists.
                int childIndex = start.Offset == 0 ? start.Index : start.Index + 1;
                // Passing true lets generation start on an already realized item, which
                // GenerateNext then returns with isNew false.
                using (generator.StartAt(start, GeneratorDirection.Forward, true))
                {
                    for (int index = first; index <= last; index++, childIndex++)
                    {
                        bool isNew;
                        UIElement child = (UIElement)generator.GenerateNext(out isNew);
                        if (isNew)
                        {
                            // childIndex follows the child slot of the current item, so new
                            // containers go in item order among the kept ones.
                            if (childIndex >= children.Count)
                            {
                                AddInternalChild(child);
                            }
                            else
                            {
                                InsertInternalChild(childIndex, child);
                            }
                            generator.PrepareItemContainer(child);
                        }
                        // Every child in view is measured at exactly one cell, whatever its own
                        // desired size.
                        child.Measure(new Size(ItemWidth, ItemHeight));
                    }
                }
            }
            return size;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            int columns = GetColumns(finalSize.Width);
            for (int i = 0; i < InternalChildren.Count; i++)
            {
                int index = ItemContainerGenerator.IndexFromGeneratorPosition(new GeneratorPosition(i, 0));
                // Index 5 with 4 columns lands in column 1, row 1, at (120, 120 - offset.Y).
                InternalChildren[i].Arrange(new Rect(index % columns * ItemWidth, index / columns * ItemHeight - offset.Y, ItemWidth, ItemHeight));
            }
            return finalSize;
        }

        protected override void OnItemsChanged(object sender, ItemsChangedEventArgs args)
        {
            switch (args.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    // For these actions the containers of the affected items are dropped from the
                    // children, so the next measure regenerates what is in view.
                    RemoveInternalChildRange(args.Position.Index, args.ItemUICount);
                    break;
            }
        }

        private int GetColumns(double width)
        {
            // At least one column, even when the width is narrower than one cell.
            return Math.Max(1, (int)(width / ItemWidth));
        }

        private void UpdateScrollInfo(Size newViewport, Size newExtent)
        {
            // Skips the ScrollViewer refresh when nothing changed since the last measure.
            if (newViewport == viewport && newExtent == extent)
            {
                return;
            }
            viewport = newViewport;
            extent = newExtent;
            // Keeps the offset within 0 to extent minus viewport after a resize or fewer items:
            // extent 360 and viewport 250 allow at most 110.
            offset.Y = Math.Max(0, Math.Min(offset.Y, extent.Height - viewport.Height));
            if (ScrollOwner != null)
            {
                ScrollOwner.InvalidateScrollInfo();
            }
        }

        #region IScrollInfo

        public ScrollViewer ScrollOwner { get; set; }

        public bool CanHorizontallyScroll { get; set; }

        public bool CanVerticallyScroll { get; set; }

        public double ExtentWidth { get { return extent.Width; } }

        public double ExtentHeight { get { return extent.Height; } }

        public double ViewportWidth { get { return viewport.Width; } }

        public double ViewportHeight { get { return viewport.Height; } }

        public double HorizontalOffset { get { return 0; } }

        public double VerticalOffset { get { return offset.Y; } }

        public void LineUp() { SetVerticalOffset(offset.Y - LineHeight); }

        public void LineDown() { SetVerticalOffset(offset.Y + LineHeight); }

        public void PageUp() { SetVerticalOffset(offset.Y - viewport.Height); }

        public void PageDown() { SetVerticalOffset(offset.Y + viewport.Height); }

        public void MouseWheelUp() { SetVerticalOffset(offset.Y - 3 * LineHeight); }

        public void MouseWheelDown() { SetVerticalOffset(offset.Y + 3 * LineHeight); }

        public void LineLeft() { }

        public void LineRight() { }

        public void PageLeft() { }

        public void PageRight() { }

        public void MouseWheelLeft() { }

        public void MouseWheelRight() { }

        public void SetHorizontalOffset(double offset) { }

        public void SetVerticalOffset(double value)
        {
            // Same clamp as in UpdateScrollInfo; a request past either end stops at that end.
            value = Math.Max(0, Math.Min(value, extent.Height - viewport.Height));
            if (value != offset.Y)
            {
                offset.Y = value;
                if (ScrollOwner != null)
                {
                    ScrollOwner.InvalidateScrollInfo();
                }
                // Remeasuring realizes the rows that the new offset brings into view.
                InvalidateMeasure();
            }
        }

        /// <summary>
        /// Scrolls the least that brings the element's rows into view.
        /// </summary>
        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            // Bounds are in the panel's coordinates; a top above 0 scrolls up by that much, and a
            // bottom 50 below the viewport scrolls down by 50.
            Rect bounds = visual.TransformToAncestor(this).TransformBounds(rectangle);
            if (bounds.Top < 0)
            {
                SetVerticalOffset(offset.Y + bounds.Top);
            }
            else if (bounds.Bottom > viewport.Height)
            {
                SetVerticalOffset(offset.Y + bounds.Bottom - viewport.Height);
            }
            return rectangle;
        }

        #endregion
    }
}
