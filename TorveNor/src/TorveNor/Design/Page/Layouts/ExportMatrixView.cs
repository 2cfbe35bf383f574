namespace TorveNor.Design.Page.Layouts
{
    /// <summary>The matrix of a report, in a folder, optionally of one report context.</summary>
    public class ExportMatrixView : ExportElement
    {
        public string FolderId { get; set; }
        public string ReportId { get; set; }
        public string ReportContextId { get; set; }
    }
}
