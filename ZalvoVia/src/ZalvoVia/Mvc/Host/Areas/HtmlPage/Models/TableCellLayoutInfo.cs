using System.Collections.Generic;
using TorveNor.Design.Report.Matrix.IntersectionTemplate;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    /// <summary>
    /// A cell template's place, spans and items while TableView lays the table out; its row and
    /// column move (or become -1) without changing the template.
    /// </summary>
    public class TableCellLayoutInfo
    {
        public TableCellLayoutInfo(CellTemplate template)
        {
            Row = template.Row;
            Column = template.Column;
            RowSpan = template.RowSpan;
            ColumnSpan = template.ColumnSpan;
            RowSpanBehavior = template.RowSpanBehavior;
            ColumnSpanBehavior = template.ColumnSpanBehavior;
            NullValueBehavior = template.NullValueBehavior;
            Style = template.Style;
            CellDataTemplateList = new List<CellDataTemplate>(template.Items ?? new CellDataTemplate[0]);
        }

        public int Row { get; set; }
        public int Column { get; set; }
        public int RowSpan { get; set; }
        public int ColumnSpan { get; set; }
        public SpanBehavior RowSpanBehavior { get; private set; }
        public SpanBehavior ColumnSpanBehavior { get; private set; }
        public CellBehavior NullValueBehavior { get; private set; }
        public CellTemplateStyle Style { get; private set; }
        public List<CellDataTemplate> CellDataTemplateList { get; private set; }

        /// <summary>Some item shows a data field.</summary>
        public bool UseMergeData { get; set; }

        /// <summary>Some data field of the cell has a value.</summary>
        public bool HasValue { get; set; }
    }
}
