namespace TorveNor.Design.Report.Matrix.IntersectionTemplate
{
    /// <summary>Horizontal placement of a cell's content.</summary>
    public enum TemplateHorizontalAlignment
    {
        Left,
        Center,
        Right,
        Stretch
    }
}
