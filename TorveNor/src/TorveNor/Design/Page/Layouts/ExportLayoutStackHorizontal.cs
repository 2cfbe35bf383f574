/*
 * Children laid out in a row; the HTML and Excel exports write their tables in child order, and
 * null Children gives nothing.
 */
namespace TorveNor.Design.Page.Layouts
{
    public class ExportLayoutStackHorizontal : ExportElement
    {
        public ExportElement[] Children { get; set; }
    }
}
