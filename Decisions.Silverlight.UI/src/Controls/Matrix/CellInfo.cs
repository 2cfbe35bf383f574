/*
 * Holds the state of one matrix cell: its intersection data, the row and column headers that own
 * it, its caption, border, size settings and a collapse flag. Value, DataRowCount and DisplayData
 * read through to IntersectionData, falling back to null, 0 or an empty array when it is absent.
 * The data constructor formats the caption once from the computed value, so assigning
 * IntersectionData or ValueFormat afterwards leaves Caption unchanged. BuildVisual turns the cell
 * into a view element, sized and placed on a canvas from the bounds of its owning headers.
 */
extern alias web;
using MatrixCellSizeMode = web::Decisions.Silverlight.UI.Controls.Matrix.MatrixCellSizeMode;
using System;
using System.Windows.Media;
using TorveNor.Design.Report.Matrix;
using System.Windows;

namespace Decisions.Silverlight.UI.Controls.Matrix
{
    public class CellInfo
    {
        #region Private Fields
        HeaderInfo columnInfo;
        HeaderInfo rowInfo;
        IntersectionData intersectionData;
        string valueFormat;
        Brush borderBrush;
        DataDimensionType dimensionType;
        string caption;
        double width;
        double height;
        MatrixCellSizeMode itemSizeMode;
        double itemWidth;
        double itemHeight;
        #endregion Private Fields

        #region Constructors
        public CellInfo()
        {
            // ItemWidth and ItemHeight start as NaN, while Width and Height keep their default of
            // 0.
            this.ItemWidth = this.ItemHeight = double.NaN;
        }

        public CellInfo(IntersectionData intersection, string valueFormat)
            : this()
        {
            this.IntersectionData = intersection;
            this.ValueFormat = valueFormat;
            // This is the only place Caption is derived; when the intersection has no computed
            // value, Caption stays null.
            this.UpdateCaption();
        }
        #endregion Constructors

        #region Public Properties

        public HeaderInfo OwningColumn
        {
            get { return columnInfo; }
            set { columnInfo = value; }
        }

        public HeaderInfo OwningRow
        {
            get { return rowInfo; }
            set { rowInfo = value; }
        }

        public IntersectionData IntersectionData
        {
            get { return intersectionData; }
            set { intersectionData = value; }
        }

        public decimal? Value
        {
            get { return this.IntersectionData?.ComputedValue; }
        }

        public string ValueFormat
        {
            get { return valueFormat; }
            set { valueFormat = value;}
        }
        public long DataRowCount
        {
            get { return this.IntersectionData != null ? this.IntersectionData.DataRowCount : 0; }
        }
        public Brush BorderBrush
        {
            get { return borderBrush; }
            set { borderBrush = value; }
        }

        public DataDimensionType DimensionType
        {
            get { return dimensionType; }
            set { dimensionType = value; }
        }

        /// <summary>
        /// Returns -1 while the cell has no owning column; otherwise it returns that header's
        /// Index.
        /// </summary>
        public int ColumnIndex
        {
            get
            {
                if (this.OwningColumn == null)
                    return -1;
                else
                    return this.OwningColumn.Index;
            }
        }

        public int RowIndex
        {
            get
            {
                if (this.OwningRow == null)
                    return -1;
                else
                    return this.OwningRow.Index;
            }
        }

        public string Caption
        {
            get { return caption; }
            set { caption = value; }
        }

        public double Width
        {
            get { return width; }
            set { width = value; }
        }

        public double Height
        {
            get { return height; }
            set { height = value; }
        }

        public MatrixCellSizeMode ItemSizeMode
        {
            get { return itemSizeMode; }
            set { itemSizeMode = value; }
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

        private bool isCollapsed;

        /// <summary>
        /// Every assignment runs CellToggleAction, even when the new value equals the old one.
        /// </summary>
        public bool IsCollapsed
        {
            get { return isCollapsed; }
            set
            {
                this.isCollapsed = value;
                if (CellToggleAction != null) this.CellToggleAction();
            }
        }

        /// <summary>
        /// A single public callback that IsCollapsed invokes after storing its value; while it is
        /// null, toggling only updates the flag.
        /// </summary>
        public System.Action CellToggleAction;
        public System.Collections.Generic.IEnumerable<IntersectionDisplayData> DisplayData
        {
            get 
            {
                // Returns an empty array rather than null, so callers can enumerate the result
                // without checking for missing intersection data.
                if (this.intersectionData != null && this.intersectionData.DisplayData != null) 
                    return this.intersectionData.DisplayData;
                else
               return new IntersectionDisplayData[0];
            }
        }
        #endregion Public Properties

        #region Public Methods
        public FrameworkElement BuildVisual()
        {
            FrameworkElement returnVisual;
            // Cells whose intersection carries display data get the rich view, and all others get
            // the plain view; both views receive this cell.
            if (this.IntersectionData != null && this.IntersectionData.DisplayData != null) returnVisual = new CellInfoRichView(this);
            else returnVisual = new CellInfoView(this);
            
            // A cell lacking either header is collapsed and gets no size or position.
            if (this.OwningColumn == null || this.OwningRow == null)
            {
                (returnVisual).Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                Rect columnBound = this.OwningColumn.Bound;
                Rect rowBound = this.OwningRow.Bound;

                // Width comes from the column bound and height from the row bound, e.g. a column
                // bound at X 120 with width 80 and a row bound at Y 40 with height 24 give an 80
                // by 24 element at (120, 40). Canvas.SetLeft and SetTop take effect only when the
                // element is placed inside a Canvas.
                returnVisual.Width = columnBound.Width;
                returnVisual.Height = rowBound.Height;
                System.Windows.Controls.Canvas.SetLeft(returnVisual, columnBound.X);
                System.Windows.Controls.Canvas.SetTop(returnVisual, rowBound.Y);
            }
            return returnVisual;
        }
        
        #endregion Public Methods

        #region Private Methods
        private void UpdateCaption()
        {
            if (this.Value != null)
            {
                // A null, empty or whitespace format is replaced by "{0}", and that replacement is
                // written back to ValueFormat. The value is then formatted with the current
                // culture, so a value of 12.5 under "{0:N2}" gives "12.50" wherever the decimal
                // separator is a dot.
                if (string.IsNullOrWhiteSpace(this.ValueFormat))
                    this.ValueFormat = "{0}";
                if (this.Value != null)
                    this.Caption = string.Format(this.ValueFormat, this.Value);
            }
        }
        #endregion Private Methods

    }
}
