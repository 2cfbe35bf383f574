using TorveNor.Design.Report;

namespace TorveNor.Design.Page.Layouts
{
    /// <summary>A chart of a report (or of a report context), drawn from its ChartInfo.</summary>
    public class ExportChart : ExportElement
    {
        public string Id { get; set; }
        public string ReportId { get; set; }
        public string FolderId { get; set; }
        public string ReportContextId { get; set; }
        public string ChartKey { get; set; }
        public ChartInfo Chart { get; set; }
    }
}
