namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    /// <summary>
    /// The matrix cell a measuring cell (IMeasureCell) is given; the web host names it only there and no cell of the
    /// web host measures itself, so it carries nothing (the Silverlight client's CellInfo holds the cell's data).
    /// </summary>
    public class CellInfo
    {
    }
}
