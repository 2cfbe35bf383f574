namespace TorveNor.Design.Page.Layouts
{
    /// <summary>The rows of a report (or of a report context), in a folder, in one of its views.</summary>
    public class ExportReportView : ExportElement
    {
        public string FolderId { get; set; }
        public string ReportId { get; set; }
        public string ReportContextId { get; set; }
        public ExportReportViewType OutputType { get; set; }
    }
}
