/*
 * Holds the background and foreground colors, plain and selected, for one cell named by a row id
 * and a column name.
 */
namespace ZalvoVia.Mvc.Host.Models
{
    public class ReportViewerCellColoring
    {
        public string RowID { get; set; }
        public string ColumnName { get; set; }
        public string BackGroundColor { get; set; }
        public string ForeGroundColor { get; set; }
        public string BackGroundSelectedColor { get; set; }
        public string ForeGroundSelectedColor { get; set; }
    }
}
