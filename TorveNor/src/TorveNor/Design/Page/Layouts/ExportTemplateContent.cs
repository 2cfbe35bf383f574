/*
 * Element with no data of its own; the HTML and Excel exports write nothing for it.
 */
namespace TorveNor.Design.Page.Layouts
{
    public class ExportTemplateContent : ExportElement
    {
    }
}
