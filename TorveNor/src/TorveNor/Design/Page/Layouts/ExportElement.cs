namespace TorveNor.Design.Page.Layouts
{
    /// <summary>One element of a print layout tree, sized by Width and Height.</summary>
    public abstract class ExportElement
    {
        public ExportDimension Width { get; set; }
        public ExportDimension Height { get; set; }
    }
}
