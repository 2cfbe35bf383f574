using System.Collections.Generic;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    /// <summary>The matrix's row and column headings and its cells.</summary>
    public class MatrixInfo
    {
        public List<HeaderInfo> Rows { get; } = new List<HeaderInfo>();
        public List<HeaderInfo> Columns { get; } = new List<HeaderInfo>();
        public List<CellInfo> Cells { get; } = new List<CellInfo>();
    }
}
