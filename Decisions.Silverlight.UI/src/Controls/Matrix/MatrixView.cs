/*
 * Whenever Data is set, Build replaces the MatrixInfo: column headings are laid out left to right
 * after the row-heading area, row headings top to bottom below the column-heading band, and each
 * intersection becomes a CellInfo tied to the final headings it matches. Draw then clears the
 * canvas, adds visuals for every heading and cell not hidden under a collapsed ancestor, and sizes
 * the canvas to the furthest heading bound. Toggling a heading collapses or expands it and
 * redraws. A mouse-up on the canvas walks up the visual tree to find an item or a cell and raises
 * the matching event.
 */
extern alias web;
using MatrixCellSizeMode = web::Decisions.Silverlight.UI.Controls.Matrix.MatrixCellSizeMode;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using TorveNor.Design.Report.Matrix;

namespace Decisions.Silverlight.UI.Controls.Matrix
{
    /// <summary>
    /// The crosstab of a matrix report: builds a MatrixInfo from its Data (row and column headings and the cells where
    /// they meet) and draws the headings and cells on a canvas. Headings collapse and expand in place; a click on a cell
    /// or on an item listed in a cell is reported to the host.
    /// </summary>
    public class MatrixView : ContentControl
    {
        /// <summary>
        /// One heading band is this tall, and a row heading level is RowHeaderWidth wide; leaf
        /// sizes fall back on these values.
        /// </summary>
        const double HeaderHeight = 24;
        const double RowHeaderWidth = 120;
        const double DefaultColumnWidth = 100;

        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(Output), typeof(MatrixView), new PropertyMetadata(null, (d, e) => ((MatrixView)d).Build()));

        readonly Canvas canvas = new Canvas();
        MatrixInfo info;

        public MatrixView()
        {
            // The canvas is sized explicitly in Draw, so the scroll viewer can scroll across the
            // whole matrix.
            Content = new ScrollViewer { Content = canvas, HorizontalScrollBarVisibility = ScrollBarVisibility.Auto, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            canvas.MouseLeftButtonUp += OnCanvasMouseLeftButtonUp;
            // NaN marks item sizes as unset; the values are copied into every CellInfo during
            // Build.
            ItemWidth = ItemHeight = double.NaN;
        }

        public Action<DataDimension> ShowRowDimensionHandler { get; set; }
        public Action<DataDimension> HideRowDimensionHandler { get; set; }
        public Action<DataDimension> ShowColumnDimensionHandler { get; set; }
        public Action<DataDimension> HideColumnDimensionHandler { get; set; }

        public MatrixCellSizeMode ColumnSizeMode { get; set; }
        public double MinimumColumnWidth { get; set; }
        public double ColumnDesiredWidth { get; set; }
        public MatrixCellSizeMode RowSizeMode { get; set; }
        public double MinimumRowHeight { get; set; }
        public double RowDesiredHeight { get; set; }
        public MatrixCellSizeMode ItemSizeMode { get; set; }
        public double ItemWidth { get; set; }
        public double ItemHeight { get; set; }
        public bool ShowRemoveControl { get; set; }

        public event Action<IntersectionData> IntersectionDataSelected;
        public event Action<RichCellItem> IntersectionItemSelected;

        public bool PointIsInside(GlobalPoint point)
        {
            return point.IsInside(this);
        }

        public void ToggleColumnHeader(HeaderInfo header) => ToggleHeader(header);

        public void ToggleRowHeader(HeaderInfo header) => ToggleHeader(header);

        /// <summary>
        /// Flips each cell's collapsed state under the heading; unlike ToggleHeader this does not
        /// call Draw.
        /// </summary>
        public void ToggleCells(HeaderInfo header)
        {
            foreach (var cell in MatrixInfo.GetAllCells(header))
                cell.IsCollapsed = !cell.IsCollapsed;
        }

        /// <summary>
        /// Forwards to the host; when no handler is set nothing happens.
        /// </summary>
        public void HideColumnDimension(DataDimension dimension)
        {
            if (HideColumnDimensionHandler != null) HideColumnDimensionHandler(dimension);
        }

        public void HideRowDimension(DataDimension dimension)
        {
            if (HideRowDimensionHandler != null) HideRowDimensionHandler(dimension);
        }

        void ToggleHeader(HeaderInfo header)
        {
            // A heading with collapsed children counts as collapsed, so the toggle expands it.
            if (header.IsCollapsed || header.HasCollapsedChildern) header.Expand();
            else header.Collapse();
            Draw();
        }

        void Build()
        {
            var data = (Output)GetValue(DataProperty);
            // A fresh MatrixInfo drops all previous headings and cells; the back reference lets
            // the info reach this view.
            info = new MatrixInfo { MatrixView = this };
            if (data != null)
            {
                // Depth counts nesting levels: with rows nested two deep, rowLevels is 2 and
                // column headings start at x = 240.
                int rowLevels = Depth(data.Rows), columnLevels = Depth(data.Columns);
                double x = rowLevels * RowHeaderWidth;
                // Top-level columns sit side by side, each as wide as the sum of its leaves.
                foreach (var dimension in data.Columns ?? new DataDimension[0])
                {
                    var column = BuildColumn(dimension, x, 0, columnLevels);
                    info.AddColumn(column);
                    x += column.Width;
                }
                // Rows start below the column-heading band; with three column levels, y starts at
                // 72.
                double y = columnLevels * HeaderHeight;
                foreach (var dimension in data.Rows ?? new DataDimension[0])
                {
                    var row = BuildRow(dimension, 0, y, rowLevels);
                    info.AddRow(row);
                    y += row.Height;
                }
                var columns = info.GetFinalColumns();
                var rows = info.GetFinalRows();
                foreach (var intersection in data.IntersectionData ?? new IntersectionData[0])
                {
                    // Each intersection is matched to headings by dimension identity; with no
                    // match the owner stays null, and a cell without a column is typed Select.
                    info.AddCell(new CellInfo(intersection, null)
                    {
                        OwningColumn = columns.FirstOrDefault(c => Same(c.Dimension, intersection.Column)),
                        OwningRow = rows.FirstOrDefault(r => Same(r.Dimension, intersection.Row)),
                        DimensionType = intersection.Column != null ? intersection.Column.DimensionType : DataDimensionType.Select,
                        ItemSizeMode = ItemSizeMode,
                        ItemWidth = ItemWidth,
                        ItemHeight = ItemHeight,
                    });
                }
            }
            Draw();
        }

        /// <summary>
        /// Children start at the parent's x and follow one another, so the parent's width is the
        /// sum of theirs.
        /// </summary>
        ColumnHeaderInfo BuildColumn(DataDimension dimension, double x, int level, int levels)
        {
            var column = info.BuildColumn(dimension.Name, dimension);
            column.ShowRemoveControl = ShowRemoveControl;
            column.X = x;
            column.Y = level * HeaderHeight;
            column.MinWidth = MinimumColumnWidth;
            var children = dimension.Children ?? new DataDimension[0];
            foreach (var child in children)
            {
                var built = BuildColumn(child, x, level + 1, levels);
                column.AddColumn(built);
                x += built.Width;
            }
            // Only leaves get a width of their own, from ColumnWidth.
            column.Width = children.Length > 0 ? column.Children.Sum(c => c.Width) : ColumnWidth();
            // A leaf fills the rest of the heading band so all leaves share one bottom edge; a
            // leaf at level 1 of 3 levels is 48 high.
            column.Height = children.Length > 0 ? HeaderHeight : (levels - level) * HeaderHeight;
            column.MinHeight = HeaderHeight;
            return column;
        }

        /// <summary>
        /// Mirrors BuildColumn for rows, with children stacked downwards from the parent's y.
        /// </summary>
        RowHeaderInfo BuildRow(DataDimension dimension, int level, double y, int levels)
        {
            var row = info.BuildRow(dimension.Name, dimension);
            row.ShowRemoveControl = ShowRemoveControl;
            row.X = level * RowHeaderWidth;
            row.Y = y;
            row.MinHeight = MinimumRowHeight;
            var children = dimension.Children ?? new DataDimension[0];
            foreach (var child in children)
            {
                var built = BuildRow(child, level + 1, y, levels);
                row.AddRow(built);
                y += built.Height;
            }
            row.Height = children.Length > 0 ? row.Children.Sum(c => c.Height) : RowHeight();
            // A leaf row heading fills the remaining levels; at level 0 of 2 levels it is 240
            // wide.
            row.Width = children.Length > 0 ? RowHeaderWidth : (levels - level) * RowHeaderWidth;
            row.MinWidth = RowHeaderWidth;
            return row;
        }

        double ColumnWidth()
        {
            // With UseValue and a desired width of 150 the leaf is 150 wide; otherwise it takes
            // the larger of MinimumColumnWidth and 100, so a minimum of 130 gives 130.
            if (ColumnSizeMode == MatrixCellSizeMode.UseValue && ColumnDesiredWidth > 0) return ColumnDesiredWidth;
            return Math.Max(MinimumColumnWidth, DefaultColumnWidth);
        }

        double RowHeight()
        {
            if (RowSizeMode == MatrixCellSizeMode.UseValue && RowDesiredHeight > 0) return RowDesiredHeight;
            // Same rule for rows, with HeaderHeight (24) as the default.
            return Math.Max(MinimumRowHeight, HeaderHeight);
        }

        void Draw()
        {
            canvas.Children.Clear();
            // Stays null until Data is first set, since the constructor does not build.
            if (info == null) return;
            int levels;
            foreach (var header in info.GetAllColumns(out levels).Concat(info.GetAllRows(out levels)))
                if (!IsHidden(header))
                    canvas.Children.Add(header.BuildVisual());
            foreach (var cell in info.Cells)
                if (!IsHidden(cell.OwningColumn) && !IsHidden(cell.OwningRow))
                {
                    var visual = cell.BuildVisual();
                    // The tag lets the click handler map the visual back to its cell.
                    visual.Tag = cell;
                    canvas.Children.Add(visual);
                }
            // DefaultIfEmpty keeps Max from throwing when there are no headings, giving a size of
            // 0.
            canvas.Width = info.Columns.Select(c => c.Bound.Right).DefaultIfEmpty(0).Max();
            canvas.Height = info.Rows.Select(r => r.Bound.Bottom).DefaultIfEmpty(0).Max();
        }

        static bool IsHidden(HeaderInfo header)
        {
            // Only ancestors are checked, so a collapsed heading stays drawn while everything
            // below it disappears; a null heading is never hidden.
            for (var parent = header == null ? null : header.Parent; parent != null; parent = parent.Parent)
                if (parent.IsCollapsed || parent.HasCollapsedChildern) return true;
            return false;
        }

        static bool Same(DataDimension a, DataDimension b)
        {
            // Equal references match, or both having the same non-null Id; two null Ids do not
            // match.
            return a == b || (a != null && b != null && a.Id != null && a.Id == b.Id);
        }

        static int Depth(DataDimension[] dimensions)
        {
            // Null and empty arrays are depth 0; one dimension with a child that has a child gives
            // 3.
            return dimensions == null || dimensions.Length == 0 ? 0 : 1 + dimensions.Max(d => Depth(d.Children));
        }

        void OnCanvasMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The walk stops at the canvas; an item is checked before a cell's tag, so a click on
            // an item inside a cell reports the item alone.
            for (var element = e.OriginalSource as DependencyObject; element != null && element != canvas; element = VisualTreeHelper.GetParent(element))
            {
                if (element is RichCellItem)
                {
                    if (IntersectionItemSelected != null) IntersectionItemSelected((RichCellItem)element);
                    return;
                }
                // Only the root visual of a cell carries a CellInfo tag, so the walk passes
                // through the cell's inner elements until it reaches it.
                var cell = (element as FrameworkElement)?.Tag as CellInfo;
                if (cell != null)
                {
                    if (IntersectionDataSelected != null) IntersectionDataSelected(cell.IntersectionData);
                    return;
                }
            }
        }
    }
}
