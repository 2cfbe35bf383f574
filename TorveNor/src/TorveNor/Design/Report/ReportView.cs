namespace TorveNor.Design.Report
{
    /// <summary>The view a report is shown in at run time.</summary>
    public enum ReportView
    {
        Grid,
        Matrix,
        Chart,
        TileView,
        Blurb,
        Text,
        Cells,
        Calendar
    }
}
