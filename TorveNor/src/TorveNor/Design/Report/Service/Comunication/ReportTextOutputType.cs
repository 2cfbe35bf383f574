namespace TorveNor.Design.Report.Service.Comunication
{
    /// <summary>The view a report's data is asked for in (the rows are built the same for each).</summary>
    public enum ReportTextOutputType
    {
        None,
        NoViews,
        FullReport,
        Grid,
        GridReportOutput,
        Html,
        HTML,
        HtmlTable,
        Json,
        Text,
        TextOnly,
        FlatText,
        Blurb,
        BlurbOnly,
        Summary,
        Cells,
        Calendar,
        DrillDown,
        RtfCalcTable
    }
}
