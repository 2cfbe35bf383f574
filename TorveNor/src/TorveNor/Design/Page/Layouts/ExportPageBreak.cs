/*
 * Page break with no data; the HTML and Excel exports write nothing for it.
 */
namespace TorveNor.Design.Page.Layouts
{
    public class ExportPageBreak : ExportElement
    {
    }
}
