/*
 * Text with horizontal and vertical alignment; the HTML and Excel exports write the text as a
 * one-cell table and ignore the alignments.
 */
namespace TorveNor.Design.Page.Layouts
{
    public class ExportText : ExportElement
    {
        public string Text { get; set; }
        public ExportTextAlignment HorizontalAlignment { get; set; }
        public ExportTextAlignment VerticalAlignment { get; set; }
    }
}
