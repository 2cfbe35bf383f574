/*
 * Turns a grid container description into flat lists of rows, cells and column widths that a page
 * view can render. The constructor copies the grid's requested size, then Measure builds one
 * layout element per column and per row, raises row desired heights to fit the children's minimum
 * heights, and sizes both axes against the container before handing the results to Initialize.
 * Initialize walks the children arranged row by row. It emits one row record per yielded row and
 * one cell record per slot not covered by a span, with margins and edge positions for cells that
 * hold a child. The three public lists are only filled when a grid is supplied.
 */
using Welnotec.Designers.Forms.Containers;
using Welnotec.Designers.Forms.Containers.Internals;
using System;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    /// <summary>
    /// Measure runs only from the constructor, and Initialize appends without clearing, so each
    /// instance holds the result of a single layout pass.
    /// </summary>
    public class GridViewModel
    {
        SilverFormComponentPosition position;
        /// <summary>
        /// Per-child size tuples; CompareRowChildSize matches Item2 against a row's Index and reads
        /// Item5 as a minimum height candidate. It may be null, which that method tolerates.
        /// </summary>
        List<Tuple<int, int, double, double, double, double>> childSize = new List<Tuple<int, int, double, double, double, double>>();
        SilverGrid silverGrid;
        /// <summary>
        /// One entry per slot that is not marked taken, in the row-major order the sorted children
        /// yield them.
        /// </summary>
        public List<GridViewCellInfo> gridViewCellInfos = new List<GridViewCellInfo>();
        /// <summary>
        /// One entry per yielded row, so its position lines up with the RowIndex of the cells.
        /// </summary>
        public List<GridViewRowInfo> gridViewRowInfos = new List<GridViewRowInfo>();
        /// <summary>
        /// Final column sizes in column order, copied from the sized layout elements.
        /// </summary>
        public List<double> gridColumnWidth = new List<double>();
        private SilverGrid SilverGrid
        {
            get { return silverGrid; }
            set { silverGrid = value; }
        }
        /// <summary>
        /// With a null grid only the position is kept: container sizes stay 0 and the lists stay
        /// empty. Otherwise childSize must be assigned before Measure, because CompareRowChildSize
        /// reads it.
        /// </summary>
        public GridViewModel(SilverGrid silverGrid, List<Tuple<int, int, double, double, double, double>> childSize, SilverFormComponentPosition position)
        {
            this.position = position;
            if (silverGrid == null)
                return;
            SilverGrid = silverGrid;
            ContainerWidth = SilverGrid.RequestedWidth;
            ContainerHeight = SilverGrid.RequestedHeight;

            this.childSize = childSize;
            Measure();
        }
        /// <summary>
        /// Set by Initialize from the sized column list and used to detect cells that touch the
        /// last column.
        /// </summary>
        int columnCount;
        private int ColumnCount
        {
            get { return columnCount; }
            set { columnCount = value; }
        }
        int rowCount;
        private int RowCount
        {
            get { return rowCount; }
            set { rowCount = value; }
        }
        double containerWidth;
        public double ContainerWidth
        {
            get { return containerWidth; }
            set { containerWidth = value; }
        }
        double containerHeight;
        public double ContainerHeight
        {
            get { return containerHeight; }
            set { containerHeight = value; ; }
        }

        /// <summary>
        /// Expects rows and cols to already carry FinalSize. It fills the three public lists from
        /// the grid's children as SortGridChildren arranges them.
        /// </summary>
        void Initialize(List<LayoutElement> rows, List<LayoutElement> cols)
        {
            ColumnCount = cols.Count;
            RowCount = rows.Count;
            foreach (LayoutElement col in cols)
            {
                gridColumnWidth.Add(col.FinalSize);
            }
            var rowIndex = 0;
            // Yields one sequence per grid row. The loop below handles three kinds of item: the
            // string "taken" for a slot covered by another child's span, a SilverGridChildInfo for
            // a slot where a child starts, and any other value as an empty slot.
            var sortedChildren = HtmlHelperExtensions.SortGridChildren(null, SilverGrid.Children, SilverGrid.Columns.Length, SilverGrid.Rows.Length);
            foreach (var row in sortedChildren)
            {
                // The row index is clamped to the grid's row range, so extra yielded rows reuse
                // the last row's sizes. For example, with 3 grid rows, rowIndex 5 maps to Rows[2].
                LayoutElement thisRowLayoutElement = rows.Where(r => r.Id == SilverGrid.Rows[Math.Max(0, Math.Min(SilverGrid.Rows.Length - 1, rowIndex))].Id.ToString()).FirstOrDefault();
                // Every row spans the full container width; its heights come from the row's sized
                // layout element.
                GridViewRowInfo gridViewRowInfo = new GridViewRowInfo() { MinWidth = ContainerWidth, MaxWidth = ContainerWidth, Width = ContainerWidth, Height = thisRowLayoutElement.FinalSize, MaxHeight = thisRowLayoutElement.MaxSize, MinHeight = thisRowLayoutElement.MinSize };

                // Types other than the three listed leave LayoutType at its default.
                switch (thisRowLayoutElement.Type)
                {
                    case LayoutElementType.Fixed:
                        gridViewRowInfo.LayoutType = LayoutElementType.Fixed;
                        break;
                    case LayoutElementType.Grow:
                        gridViewRowInfo.LayoutType = LayoutElementType.Grow;
                        break;
                    case LayoutElementType.Resize:
                        gridViewRowInfo.LayoutType = LayoutElementType.Resize;
                        break;
                    default:
                        break;
                }

                var columnIndex1 = 0;
                foreach (var item in row)
                {
                    var vvNull = item as string;
                    if (!string.IsNullOrEmpty(vvNull))
                    {
                        // A covered slot produces no cell record but still advances the column
                        // index, so later items map to their true grid column. For example, a
                        // child at column 0 spanning 2 marks slot 1 taken, and the next item lands
                        // at column 2.
                        if (vvNull == "taken")
                        {
                            columnIndex1++;
                            continue;
                        }
                    }
                    // Unlike the row lookup, the column index is not clamped, so each row must
                    // yield no more items than the grid has columns.
                    LayoutElement thisColumnLayoutElement = cols.Where(c => c.Id == SilverGrid.Columns[columnIndex1].Id.ToString()).FirstOrDefault();

                    // Width limits come from the column, so every cell in a column shares the same
                    // width figures.
                    GridViewCellInfo gridViewCellInfo = new GridViewCellInfo()
                    {
                        RowIndex = rowIndex,
                        ColIndex = columnIndex1,
                        Width = thisColumnLayoutElement.FinalSize,
                        MaxWidth = thisColumnLayoutElement.MaxSize,
                        MinWidth = thisColumnLayoutElement.MinSize
                    };  
                    var childInfo = item as SilverGridChildInfo;

                    if (childInfo != null)
                    {
                        gridViewCellInfo.HasChild = true;
                        gridViewCellInfo.Child = childInfo;
                        gridViewCellInfo.RowSpan = childInfo.RowSpan;
                        gridViewCellInfo.ColSpan = childInfo.ColumnSpan;

                        // The start and end indexes of the span decide which sides touch the grid
                        // edge.
                        int cs = childInfo.Column;
                        int rs = childInfo.Row;
                        int ce = cs + childInfo.ColumnSpan - 1;
                        int re = rs + childInfo.RowSpan - 1;
                        // Sides on the grid's outer edge get OuterMargin, and inner sides get half
                        // of InnerMargin, so two neighbouring cells together leave one full
                        // InnerMargin. For example, with OuterMargin 10, InnerMargin 8 and three
                        // columns, a child at column 1 spanning 2 has cs 1 and ce 2, so Left is 4
                        // and Right is 10.
                        gridViewCellInfo.margin = new Margin();
                        //column gap
                        gridViewCellInfo.margin.Left = cs == 0 ? SilverGrid.OuterMargin : SilverGrid.InnerMargin / 2.0;
                        //row gap
                        gridViewCellInfo.margin.Top = rs == 0 ? SilverGrid.OuterMargin : SilverGrid.InnerMargin / 2.0;
                        gridViewCellInfo.margin.Right = ce == cols.Count - 1 ? SilverGrid.OuterMargin : SilverGrid.InnerMargin / 2.0;
                        gridViewCellInfo.margin.Bottom = re == rows.Count - 1 ? SilverGrid.OuterMargin : SilverGrid.InnerMargin / 2.0; ;

                        // Horizontal and vertical edge flags are combined with bitwise OR into a
                        // single position value.
                        gridViewCellInfo.Position = position.GetHorizontalChildPosition(cs == 0, ce == ColumnCount - 1) | position.GetVerticalChildPosition(rs == 0, re == RowCount - 1);


                    }
                    else
                    {
                        // Empty slots count as single cells and keep a null margin and a default
                        // position.
                        gridViewCellInfo.HasChild = false;
                        gridViewCellInfo.RowSpan = 1;
                        gridViewCellInfo.ColSpan = 1;
                    }

                    // The cell's layout type follows its column, while the row's type is kept on
                    // the row record.
                    gridViewCellInfo.LayoutType = thisColumnLayoutElement.Type;

                    columnIndex1++;
                    gridViewCellInfos.Add(gridViewCellInfo);
                }

                // Advances once per yielded row, feeding both the clamped row lookup and each
                // cell's RowIndex.
                rowIndex++;
                gridViewRowInfos.Add(gridViewRowInfo);
            }
        }

        /// <summary>
        /// Sizes columns against ContainerWidth and rows against ContainerHeight, then builds the
        /// view lists.
        /// </summary>
        private void Measure()
        {
            // The counters are incremented inside the Select lambdas, which run in order during
            // ToList, so each layout element gets its position, 0 to n-1, as Index.
            int colIndex = 0;
            int rowIndex = 0;
            //Create a list of layout elements
            var cols = SilverGrid.Columns.Select(silverGridColumn => new LayoutElement(
                    silverGridColumn, silverGridColumn.Id.ToString(), silverGridColumn.LayoutType, silverGridColumn.RequestedSize, silverGridColumn.MinSize, silverGridColumn.MaxSize, colIndex++
                )).ToList();
            var rows = SilverGrid.Rows.Select(silverGridRow => new LayoutElement(
                    silverGridRow, silverGridRow.Id.ToString(), silverGridRow.LayoutType, silverGridRow.RequestedSize, silverGridRow.MinSize, silverGridRow.MaxSize, rowIndex++
                )).ToList();
            // Row desired heights are raised before sizing, so DoSizeCalc sees the children's
            // minimum heights.
            rows = CompareRowChildSize(rows);
            //COLUMNS
            //DoSizecalc
            try
            {
                // A width that is NaN, infinite or 0 gives nothing to fit into, so each column
                // simply takes its desired size.
                if (double.IsNaN(ContainerWidth) || double.IsPositiveInfinity(ContainerWidth) || ContainerWidth == 0)
                {
                    foreach (var col in cols)
                    {
                        col.FinalSize = col.DesiredSize;
                    }
                }
                else
                    cols = LayoutCalculation.DoSizeCalc(ContainerWidth, cols);
            }
            catch (Exception)
            {
                // If sizing throws, the width is split evenly; for example, 600 across 3 columns
                // gives 200 each. The Count check skips the division when there are no columns.
                if (cols.Count > 0)
                {
                    foreach (var col in cols)
                    {
                        col.FinalSize = ContainerWidth / cols.Count;
                    }
                }

            }
            //sizing rows
            try
            {
                // Rows follow the same rules as columns, using ContainerHeight.
                if (double.IsNaN(ContainerHeight) || double.IsPositiveInfinity(ContainerHeight) || ContainerHeight == 0)
                {
                    foreach (var row in rows)
                    {
                        row.FinalSize = row.DesiredSize;
                    }
                }
                else
                    rows = LayoutCalculation.DoSizeCalc(ContainerHeight, rows);
            }
            catch (Exception)
            {
                // Even fallback split; for example, a height of 300 over 4 rows gives 75 each.
                if (rows.Count > 0)
                {
                    foreach (var row in rows)
                    {
                        row.FinalSize = ContainerHeight / rows.Count;
                    }
                }

            }

            #region Initializing Grid
            // Runs after both axes are sized, because Initialize reads FinalSize from every row
            // and column.
            Initialize(rows, cols);
            #endregion
        }

        /// <summary>
        /// Raises each row's DesiredSize to at least the largest Item5 among the childSize tuples
        /// whose Item2 equals the row's Index. For example, row 1 with MinSize 20, DesiredSize 30
        /// and tuples with Item5 values of 40 and 25 ends with DesiredSize 40. The list is changed
        /// in place and returned.
        /// </summary>
        private List<LayoutElement> CompareRowChildSize(List<LayoutElement> rows)
        {
            foreach (var layoutElement in rows)
            {
                double desiredHeight = layoutElement.DesiredSize;
                double minHeight = layoutElement.MinSize;
                double maxMinHeight = 0;
                if (childSize != null && childSize.Any(t => t.Item2 == layoutElement.Index))
                {
                    var tuple = childSize.Where(t => t.Item2 == layoutElement.Index)
                        .OrderByDescending(r => r.Item5)
                        .FirstOrDefault();
                    if (tuple != null)
                        maxMinHeight = tuple.Item5;
                }
                // Comparisons with NaN are false, so a NaN MinSize is caught explicitly and
                // replaced. With no matching tuple it becomes 0.
                if (minHeight < maxMinHeight || double.IsNaN(minHeight))
                {
                    minHeight = maxMinHeight;
                }

                double maxHeight = layoutElement.MaxSize;
                double maxMaxHeight = 0;
                if (childSize != null && childSize.Any(t => t.Item2 == layoutElement.Index))
                {
                    var tuple = childSize.Where(t => t.Item2 == layoutElement.Index)
                        .OrderByDescending(r => r.Item6)
                        .FirstOrDefault();
                    if (tuple != null)
                        maxMaxHeight = tuple.Item6;
                }
                if (maxHeight < maxMaxHeight || double.IsNaN(maxHeight))
                {
                    maxHeight = maxMaxHeight;
                }

                // A NaN desired size is also replaced by the minimum, so sizing always gets a
                // number.
                if (desiredHeight < minHeight || double.IsNaN(desiredHeight))
                {
                    layoutElement.DesiredSize = minHeight;
                }
            }
            return rows;
        }
    }

    /// <summary>
    /// Plain record for one grid slot, where RowIndex and ColIndex are grid coordinates. Initialize
    /// sets Child, margin and Position only when the slot is where a child starts.
    /// </summary>
    public class GridViewCellInfo
    {
        double maxHeight;
        public double MaxHeight
        {
            get { return maxHeight; }
            set { maxHeight = value; }
        }
        double maxWidth;
        public double MaxWidth
        {
            get { return maxWidth; }
            set { maxWidth = value; }
        }
        double minHeight;
        public double MinHeight
        {
            get { return minHeight; }
            set { minHeight = value; }
        }
        double minWidth;
        public double MinWidth
        {
            get { return minWidth; }
            set { minWidth = value; }
        }
        double height;
        public double Height
        {
            get { return height; }
            set { height = value; }
        }
        double width;
        public double Width
        {
            get { return width; }
            set { width = value; }
        }
        int rowIndex;
        public int RowIndex
        {
            get { return rowIndex; }
            set { rowIndex = value; }
        }
        int colIndex;
        public int ColIndex
        {
            get { return colIndex; }
            set { colIndex = value; }
        }
        int rowSpan;
        public int RowSpan
        {
            get { return rowSpan; }
            set { rowSpan = value; }
        }
        int colSpan;
        public int ColSpan
        {
            get { return colSpan; }
            set { colSpan = value; }
        }
        bool hasChild;
        public bool HasChild
        {
            get { return hasChild; }
            set { hasChild = value; }
        }
        public LayoutElementType LayoutType;
        public SilverGridChildInfo Child;
        public Margin margin;

        public SilverFormComponentPosition Position;
    }

    /// <summary>
    /// Spacing on each side of a cell, filled from the grid's outer and inner margins.
    /// </summary>
    public class Margin
    {
        double top;
        public double Top
        {
            get { return top; }
            set { top = value; }
        }
        double left;
        public double Left
        {
            get { return left; }
            set { left = value; }
        }
        double right;
        public double Right
        {
            get { return right; }
            set { right = value; }
        }
        double bottom;
        public double Bottom
        {
            get { return bottom; }
            set { bottom = value; }
        }
    }
    /// <summary>
    /// Plain record for one grid row. Initialize sets all its width fields to the container width
    /// and takes the heights and layout type from the row's layout element.
    /// </summary>
    public class GridViewRowInfo
    {
        public LayoutElementType LayoutType;

        double maxHeight;
        public double MaxHeight
        {
            get { return maxHeight; }
            set { maxHeight = value; }
        }
        double maxWidth;
        public double MaxWidth
        {
            get { return maxWidth; }
            set { maxWidth = value; }
        }
        double minHeight;
        public double MinHeight
        {
            get { return minHeight; }
            set { minHeight = value; }
        }
        double minWidth;
        public double MinWidth
        {
            get { return minWidth; }
            set { minWidth = value; }
        }
        double height;
        public double Height
        {
            get { return height; }
            set { height = value; }
        }
        double width;
        public double Width
        {
            get { return width; }
            set { width = value; }
        }
    }
}
