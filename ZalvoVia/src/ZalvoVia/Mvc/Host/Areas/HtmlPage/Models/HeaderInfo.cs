using System.Collections.Generic;
using TorveNor.Design.Report.Matrix;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    /// <summary>A row or column heading of the matrix: its dimension, its place among its siblings and its sub-headings.</summary>
    public class HeaderInfo
    {
        public DataDimension Dimension { get; set; }
        public string Id { get { return Dimension.Id; } }
        public int Index { get; set; }
        public List<HeaderInfo> Children { get; } = new List<HeaderInfo>();
    }
}
