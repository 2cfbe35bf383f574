/*
 * Children laid out in a column; the HTML and Excel exports write their tables in order, and null
 * Children gives nothing.
 */
namespace TorveNor.Design.Page.Layouts
{
    public class ExportLayoutStackVertical : ExportElement
    {
        public ExportElement[] Children { get; set; }
    }
}
