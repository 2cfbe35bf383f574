using TorveNor.Design.Report.Matrix;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    /// <summary>A cell of the matrix: the intersection of its row and its column heading.</summary>
    public class CellInfo
    {
        public IntersectionData IntersectionData { get; set; }
        public HeaderInfo OwningRow { get; set; }
        public HeaderInfo OwningColumn { get; set; }

        /// <summary>-1 when the cell has no owning column.</summary>
        public int ColumnIndex { get { return OwningColumn == null ? -1 : OwningColumn.Index; } }

        /// <summary>-1 when the cell has no owning row.</summary>
        public int RowIndex { get { return OwningRow == null ? -1 : OwningRow.Index; } }
    }
}
