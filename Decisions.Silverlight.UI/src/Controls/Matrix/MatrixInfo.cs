/*
 * Holds one matrix's header trees and cells and links header objects to the view. BuildColumn and
 * BuildRow create headers owned by this object, and AddColumn and AddRow append them, number them
 * and chain each one to its neighbour. AddCell hooks a cell into its row and column before storing
 * it. Tree walks return headers breadth first, either all of them with the deepest Level or only
 * the leaves. Cell lookups gather the cells under Select-type headers. Toggle and hide requests
 * are forwarded to the attached view and do nothing when no view is set.
 */
using System.Collections.Generic;
using System.Windows.Media;
using TorveNor.Design.Report.Matrix;
using System;

namespace Decisions.Silverlight.UI.Controls.Matrix
{
    public class MatrixInfo
    {
        private MatrixView matrixView;
        private List<HeaderInfo> rows;
        private List<HeaderInfo> columns;
        private List<CellInfo> cells;
        private Brush cellBorderBrush;

        public MatrixInfo()
        {
            this.Rows = new List<HeaderInfo>();
            this.Columns = new List<HeaderInfo>();
            this.Cells = new List<CellInfo>();
            this.CellBorderBrush = new SolidColorBrush(Color.FromArgb(0xFF, 0xBD, 0xBD, 0xBD));
        }

        public MatrixView MatrixView
        {
            get { return matrixView; }
            set { matrixView = value; }
        }

        public List<HeaderInfo> Rows
        {
            get { return rows; }
            private set { rows = value; }
        }

        public List<HeaderInfo> Columns
        {
            get { return columns; }
            private set { columns = value; }
        }

        public List<CellInfo> Cells
        {
            get { return cells; }
            private set { cells = value; }
        }

        public Brush CellBorderBrush
        {
            get { return cellBorderBrush; }
            private set { cellBorderBrush = value; }
        }

        public ColumnHeaderInfo BuildColumn(string caption, DataDimension dimension)
        {
            // Id is the dimension's hash code, so headers built for the same dimension share an
            // Id, and a null dimension throws here.
            return new ColumnHeaderInfo{
                Owner = this,
                Dimension = dimension,
                Id = dimension.GetHashCode(),
                Caption = caption,                
            };
        }

        public RowHeaderInfo BuildRow(string caption, DataDimension dimension)
        {
            return new RowHeaderInfo
            {
                Owner = this,
                Dimension = dimension,
                Id = dimension.GetHashCode(),
                Caption = caption,
            };
        }

        public void Clear()
        {
            // Empties the lists in place, keeping the same list instances and the attached view.
            this.Rows.Clear();
            this.Columns.Clear();
            this.Cells.Clear();
        }

        public void AddColumn(ColumnHeaderInfo column)
        {
            AddHeaderInfo(column, this.Columns);
        }

        public void AddRow(RowHeaderInfo row)
        {
            AddHeaderInfo(row, this.Rows);
        }

        public void AddCell(CellInfo cell)
        {
            // A cell with no owning row or column is still stored in Cells but cannot be reached
            // through that header's Cells.
            if (cell.OwningColumn != null) cell.OwningColumn.Cells.Add(cell);
            if (cell.OwningRow != null) cell.OwningRow.Cells.Add(cell);
            // Every added cell gets the single brush instance created in the constructor.
            cell.BorderBrush = this.CellBorderBrush;
            this.Cells.Add(cell);
        }

        public void ToggleHeader(HeaderInfo headerInfo)
        {
            if (this.MatrixView == null) return;
            // A header that is neither a column nor a row type is ignored.
            if (headerInfo is ColumnHeaderInfo) this.MatrixView.ToggleColumnHeader(headerInfo);
            if (headerInfo is RowHeaderInfo) this.MatrixView.ToggleRowHeader(headerInfo);
        }

        public void ToggleCells(HeaderInfo headerInfo)
        {
            if (this.MatrixView == null) return;
            this.MatrixView.ToggleCells(headerInfo);
        }

        public void HideDimension (HeaderInfo headerInfo)
        {
            if (this.MatrixView == null) return;
            if (headerInfo is ColumnHeaderInfo) this.MatrixView.HideColumnDimension(headerInfo.Dimension);
            if (headerInfo is RowHeaderInfo) this.MatrixView.HideRowDimension(headerInfo.Dimension);
        }

        private void AddHeaderInfo(HeaderInfo header, List<HeaderInfo> collection)
        {
            // Index is the header's position in the top-level list, and linking it to the previous
            // last header makes the list a doubly linked chain.
            var index = header.Index = collection.Count;
            collection.Add(header);
            if (index > 0)
            {
                header.Previous = collection[index - 1];
                collection[index - 1].Next = header;
            }
        }

        public List<HeaderInfo> GetAllRows(out int maxLevel)
        {
            return GetAllHeaders(Rows, out maxLevel);
        }

        public List<HeaderInfo> GetAllColumns(out int maxLevel)
        {
            return GetAllHeaders(Columns, out maxLevel);
        }

        /// <summary>
        /// Walks breadth first, all top-level headers and then their children level by level, so a
        /// parent always comes before its descendants; maxLevel is the highest Level met, and 0 for
        /// an empty list.
        /// </summary>
        private List<HeaderInfo> GetAllHeaders(IEnumerable<HeaderInfo> headers, out int maxLevel)
        {
            maxLevel = 0;
            List<HeaderInfo> list = new List<HeaderInfo>();
            Queue<HeaderInfo> queue = new Queue<HeaderInfo>();
            foreach (var row in headers)
            {
                maxLevel = Math.Max(maxLevel, row.Level);
                queue.Enqueue(row);
            }
            while (queue.Count > 0)
            {
                var current = queue.Dequeue();
                list.Add(current);
                maxLevel = Math.Max(maxLevel, current.Level);
                if (current.Children.Count > 0)
                {
                    foreach (var child in current.Children) queue.Enqueue(child);
                }
            }
            return list;
        }

        public List<HeaderInfo> GetFinalRows()
        {
            return GetFinalHeaders(Rows);
        }

        public List<HeaderInfo> GetFinalColumns()
        {
            return GetFinalHeaders(Columns);
        }

        /// <summary>
        /// Keeps only headers without children, in queue order rather than left-to-right order:
        /// roots B (children B1, B2) then A (a leaf) give A, B1, B2.
        /// </summary>
        private List<HeaderInfo> GetFinalHeaders(IEnumerable<HeaderInfo> headers)
        {
            var list = new List<HeaderInfo>();
            var queue = new Queue<HeaderInfo>();
            foreach (var row in headers)
            {
                queue.Enqueue(row);
            }
            while (queue.Count > 0)
            {
                var current = queue.Dequeue();
                if (current.Children.Count == 0)
                {
                    list.Add(current);
                }
                else
                {
                    foreach (var child in current.Children) queue.Enqueue(child);
                }
            }
            return list;
        }

        /// <summary>
        /// Intersects the row's set in place with the column's set, keeping the cells that lie
        /// under both headers.
        /// </summary>
        public static HashSet<CellInfo> GetAllCells(HeaderInfo row, HeaderInfo column)
        {
            var setRow = GetAllCells(row);
            var setColumn = GetAllCells(column);
            setRow.IntersectWith(setColumn);
            return setRow;
        }
        /// <summary>
        /// Only a header whose dimension is Select contributes; for any other type the set is empty
        /// and its subtree is not searched. Below a Select header, each child is searched
        /// recursively and the header's own Cells are added, and the set drops duplicates.
        /// </summary>
        public static HashSet<CellInfo> GetAllCells(HeaderInfo header)
        {
            HashSet<CellInfo> result = new HashSet<CellInfo>();
            if (header.Dimension.DimensionType == DataDimensionType.Select)
            {
                foreach (var child in header.Children)
                {
                    foreach (var cell in GetAllCells(child))
                    {
                        result.Add(cell);					
                    }
                }
                foreach (var cell in header.Cells)
                {
                    result.Add(cell);
                }
            }
            return result;
        }
    }
}
