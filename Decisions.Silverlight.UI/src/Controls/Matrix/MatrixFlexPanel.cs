/*
 * Lays out a bound list of items as a wrapping grid of cells. Setting the items source builds one
 * content presenter per item. Measuring sizes each visible child and estimates the wrapped extent.
 * Arranging places children left to right and starts a new row when one would pass the right edge.
 * Item width and height start as NaN; the first measure with visible children fills them in, and
 * every later measure forces that size onto each framework-element child.
 */
extern alias web;
using MatrixCellSizeMode = web::Decisions.Silverlight.UI.Controls.Matrix.MatrixCellSizeMode;
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Decisions.Silverlight.UI.Controls.Matrix
{
    public class MatrixFlexPanel : Panel
    {
        private IEnumerable itemsSource;
        private Orientation orientation;
        private double itemWidth;
        private double itemHeight;
        private MatrixCellSizeMode itemSizeMode;
        private DataTemplate itemTemplate;

        public MatrixFlexPanel()
        {
            Orientation = Orientation.Horizontal;
            // NaN marks a dimension as not yet known, so MeasureOverride derives it from the
            // children; a positive value is instead pushed onto every child as its fixed size.
            ItemWidth = ItemHeight = double.NaN;
        }

        public Orientation Orientation
        {
            get { return orientation; }
            set { orientation = value; }
        }

        public double ItemWidth
        {
            get { return itemWidth; }
            set { itemWidth = value; }
        }

        public double ItemHeight
        {
            get { return itemHeight; }
            set { itemHeight = value; }
        }

        public MatrixCellSizeMode ItemSizeMode
        {
            get { return itemSizeMode; }
            set { itemSizeMode = value; }
        }

        public DataTemplate ItemTemplate
        {
            get { return itemTemplate; }
            set { itemTemplate = value; }
        }

        public IEnumerable ItemsSource
        {
            get { return this.itemsSource; }
            set
            {
                // Assigning a source discards all existing children and rebuilds them, so
                // ItemTemplate must be set first: each presenter copies the template only when it
                // is created.
                this.itemsSource = value;
                CreateContainers();
            }
        }

        /// <summary>
        /// The collection is enumerated once here, so items added to it later show up only when
        /// ItemsSource is assigned again; a null source leaves the panel empty.
        /// </summary>
        private void CreateContainers()
        {
            Children.Clear();
            if (this.itemsSource == null) return;
            foreach (var item in this.itemsSource)
            {
                var element = new ContentPresenter();
                element.ContentTemplate = ItemTemplate;
                element.Content = item;
                Children.Add(element);
            }
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            double left = 0;
            double top = 0;
            foreach (UIElement element in Children)
            {
                // Because top only grows, once it passes the final height this child and every
                // child after it get a zero rectangle, as do collapsed children.
                if (top > finalSize.Height || element.Visibility == Visibility.Collapsed)
                {
                    element.Arrange(new Rect(0, 0, 0, 0));
                    continue;
                }
                // Wraps only when the child would overrun the right edge by more than 2 units; the
                // new row is offset by this child's own desired height, not by the tallest height
                // of the row just ended.
                if (left + element.DesiredSize.Width - 2 > finalSize.Width)
                {
                    left = 0;
                    top += element.DesiredSize.Height;
                }
                element.Arrange(new Rect(left, top, element.DesiredSize.Width, element.DesiredSize.Height));
                left += element.DesiredSize.Width;
            }

            return finalSize;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            double left = 0;
            double top = 0;
            double maxRight = 0;
            double maxBottom = 0;
            double maxWidth = 0;
            double maxHeight = 0;
            double minWidth = double.MaxValue;
            double minHeight = double.MaxValue;
            foreach (UIElement element in Children)
            {
                if (element.Visibility == Visibility.Visible)
                {
                    if (element is FrameworkElement)
                    {
                        // Only positive, non-NaN sizes are applied, and they overwrite any Width
                        // or Height the child already had.
                        if (!Double.IsNaN(ItemWidth) && ItemWidth > 0) ((FrameworkElement)element).Width = ItemWidth;
                        if (!Double.IsNaN(ItemHeight) && ItemHeight > 0) ((FrameworkElement)element).Height = ItemHeight;
                    }

                    element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    
                    maxWidth = Math.Max(maxWidth, element.DesiredSize.Width);
                    maxHeight = Math.Max(maxHeight, element.DesiredSize.Height);
                    minWidth = Math.Min(minWidth, element.DesiredSize.Width);
                    minHeight = Math.Min(minHeight, element.DesiredSize.Height);
                    // The size mode picks the advance: the default uses this child's size,
                    // UseMinimum the smallest size seen so far and Stretch the largest seen so
                    // far, so the extremes are running ones, not final ones; widths 50, 30, 40
                    // advance 50, 50, 50 under Stretch and 50, 30, 30 under UseMinimum.
                    var width = element.DesiredSize.Width;
                    if (ItemSizeMode == MatrixCellSizeMode.UseMinimum) width = minWidth;
                    else if (ItemSizeMode == MatrixCellSizeMode.Stretch) width = maxWidth;
                    var height = element.DesiredSize.Height;
                    if (ItemSizeMode == MatrixCellSizeMode.UseMinimum) height = minHeight;
                    else if (ItemSizeMode == MatrixCellSizeMode.Stretch) height = maxHeight;

                    // Example: with an available width of 100 and advances of 40, left goes to 40
                    // and then 80; the third child would reach 120, so it starts a new row at left
                    // 40 with top raised by its height, and maxRight stays 80.
                    if (left + width > availableSize.Width)
                    {
                        left = 0;
                        top += height;
                        maxBottom = Math.Max(maxBottom, top + height);
                        left += width;
                    }
                    else
                    {
                        left += width; 
                        maxBottom = Math.Max(maxBottom, top + height);
                    }

                    maxRight = Math.Max(maxRight, left);
                }
            }

            // Writes the derived size back, so the NaN "auto" state only lasts until the first
            // measure that has visible items.
            if (Double.IsNaN(ItemWidth) && minWidth != double.MaxValue)
                ItemWidth = ItemSizeMode == MatrixCellSizeMode.UseMinimum ? minWidth : maxWidth;
            if (Double.IsNaN(ItemHeight) && minHeight != double.MaxValue)
                ItemHeight = ItemSizeMode == MatrixCellSizeMode.UseMinimum ? minHeight : maxHeight;
            // Reports the farthest right edge and lowest bottom reached; with no visible children
            // this is 0 by 0.
            return new Size(maxRight, maxBottom);
        }
    }
}
