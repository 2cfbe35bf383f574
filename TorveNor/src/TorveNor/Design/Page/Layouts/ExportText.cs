namespace TorveNor.Design.Page.Layouts
{
    public class ExportText : ExportElement
    {
        public string Text { get; set; }
        public string HorizontalAlignment { get; set; }
        public string VerticalAlignment { get; set; }
    }
}
