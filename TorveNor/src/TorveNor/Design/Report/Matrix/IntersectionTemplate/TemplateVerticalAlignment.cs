namespace TorveNor.Design.Report.Matrix.IntersectionTemplate
{
    /// <summary>Vertical placement of a cell's content.</summary>
    public enum TemplateVerticalAlignment
    {
        Top,
        Center,
        Bottom,
        Stretch
    }
}
