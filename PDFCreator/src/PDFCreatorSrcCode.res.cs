using System;
using System.Collections.Generic;
using System.Drawing;
using PdfSharpCore.Pdf;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.Rendering;
using MigraDocCore.DocumentObjectModel.Shapes;

namespace PDFCreator
{
    public enum PDFLayoutColumnSizeType
    {
        /// <summary>
        /// Percent of the page's usable height, which Render uses as the width budget on the
        /// landscape page.
        /// </summary>
        Percent,    // The column will be given % ratio
        Fixed       // The column will be given exact size (in points)
    }

    #region Layout

    /// <summary>
    /// Represents the layout of an entire PDF file.
    /// </summary>
    public class PDFLayout
    {
        PDFLayoutColumn[] _columns;
        int _rows;

        public PDFLayoutColumn[] Columns   // A list of columns.
        {
            get { return _columns; }
        }

        public int Rows   // The number of rows in the layout.
        {
            get { return _rows; }
        }

        /// <summary>
        /// Constructs a new Layout of the PDF file and its underlaying structure.
        /// </summary>
        /// <param name="columns">A list of columns.</param>
        /// <param name="rows">The number of rows.</param>
        public PDFLayout(PDFLayoutColumn[] columns, int rows)
        {
            // Check - columns
            if (columns == null || columns.Length == 0)
                throw new Exception("Value of the columns parameter is empty!");

            // Check - sizeTypes
            PDFLayoutColumnSizeType prevSize = columns[0].SizeType;
            // A single column skips both checks, so its size type and size are never validated;
            // Render gives a lone column the full page height anyway.
            if (columns.Length > 1)
            {
                for (int i = 1; i < columns.Length; i++)
                    if (columns[i].SizeType != prevSize)
                        throw new Exception("sizetypes must all be the same!");

                // Check - sum of sizes if sizetypes are %-based
                if (prevSize == PDFLayoutColumnSizeType.Percent)
                {
                    // Sizes are ints, so percentages must be whole numbers, e.g. 50+30+20.
                    int sum = 0;
                    foreach (PDFLayoutColumn col in columns)
                        sum += col.Size;
                    if (sum != 100)
                        throw new Exception("Sum of all sizes must produce 100%!");
                }
            }

            // The array is kept by reference, so later edits to it or its columns change this
            // layout.
            _columns = columns;
            _rows = rows;
            
        }
    }

    /// <summary>
    /// Represents a single column of a PDF document's layout.
    /// </summary>
    public class PDFLayoutColumn
    {
        public int Size;
        public PDFLayoutColumnSizeType SizeType = PDFLayoutColumnSizeType.Percent;
    }

    #endregion

    #region PDFRequest

    public class PDFRequest
    {
        /// <summary>
        /// PDFDocumentCreator does not read these fields; elements are placed through
        /// AddPDFElement.
        /// </summary>
        public PDFElement[] allElements;   // Contains ready-made elements to be written to the PDF file.
        public int tableRows;
        public int tableCols;
    }

    #endregion

    #region PDFElements

    #region PDFElement

    /// <summary>
    /// Base PDF element.
    /// </summary>
    public class PDFElement
    {
        public string title;
        /// <summary>
        /// Each element gets its own Font instance, so changing one element's title font leaves
        /// others as they are.
        /// </summary>
        public Font TitleFont = new Font { Size = 12, Bold = true, Color = Color.Blue };
    }

    #endregion

    #region Concrete PDFElement derivatives

    #region Grid
    /// <summary>
    /// A region containing grid of data.
    /// </summary>
    public class Grid : PDFElement
    {
        public Column[] columns;    // The array of columns in grid bound to data collection.
        public Group[] rowData;     // Container of group-based data.
        public bool showGrouping;   // Defines whether to show group names as title-like rows and indent group elements.

        private bool _showHeader;   // Defines whether to show header.
        public bool showHeader
        {
            get { return _showHeader; }
            set { _showHeader = value; }
        }
        public Font HeaderFont = new Font { Size = 10, Bold = true };
        public Font BodyFont = new Font { Size = 9 };
    }
    #endregion

    #region Matrix

    public  class Matrix : PDFElement
    {
        public AxisHeader[] TopAxis;
        public AxisHeader[] SideAxis;
        /// <summary>
        /// Keys are (column index counted after the side header, side-axis row index); a missing
        /// key throws when the matrix is drawn.
        /// </summary>
        public Dictionary<Point, string > matrixData;
        public Font HeaderFont = new Font { Size = 10, Bold = true };
        public Font BodyFont = new Font { Size = 9 };
    }

    public class AxisHeader
    {
        public string Name;
        /// <summary>
        /// Null means a single leaf column, also beside top headers that have sub-categories.
        /// </summary>
        public AxisHeader[] SubCategories;

        public AxisHeader(string name)
        {
            Name = name;
        }
    }

    #endregion

    #region Chart 

    public class Chart : PDFElement
    {
        public string pathToImage;
    }

    #endregion

    #region Panel
    public class Panel : PDFElement
    {
        public TextOnPanel[] textElements;
        public Image[] imageElements;
    }

    public class Image
    {
        public string pathToImage;
        public Point xyPosition;
    }

    public class TextOnPanel
    {
        public string text;
        public Font font;
        public Point xyPosition;
    }
    #endregion
    #endregion

    #endregion

    #region Supplementary

    #region Font

    public class Font
    {
        public string Name = "Arial";
        /// <summary>
        /// Size is in points; it is also added to estimated heights in the draw methods.
        /// </summary>
        public double Size = 10;
        public bool Bold = false;
        public bool Italic = false;
        public bool Underline = false;
        public Color Color = Color.Black;
    }

    #endregion Font

    #region GroupRow
    public class Group
    {
        public string name;
        public string subtotalString;
        public Font GroupNameFont = new Font { Size = 9, Bold = true };
        /// <summary>
        /// Each row must have at least as many values as the grid has columns.
        /// </summary>
        public Row[] groupData;
    }
    #endregion

    #region GridRow

    public class Row
    {
        public string[] columnValues;
        public Row(params string[] cols)
        {
            this.columnValues = cols;
        }
        public Row() { }
    }

    #endregion

    #endregion Supplementary


}
