/*
 * Views that StartExportJob parses from a bracketed SelectedView name; Grid, the zero value, is
 * used when parsing fails.
 */
namespace TorveNor.Design.Page.Layouts
{
    public enum ExportReportViewType
    {
        Grid,
        Text,
        Blurb,
        Cells,
        Calendar
    }
}
