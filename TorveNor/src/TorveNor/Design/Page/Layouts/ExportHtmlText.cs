/*
 * HTML text element with an Id; the HTML and Excel exports write no table for it.
 */
namespace TorveNor.Design.Page.Layouts
{
    public class ExportHtmlText : ExportElement
    {
        public string Id { get; set; }
        public string HtmlText { get; set; }
    }
}
