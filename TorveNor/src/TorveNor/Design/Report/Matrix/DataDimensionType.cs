namespace TorveNor.Design.Report.Matrix
{
    /// <summary>Select: a heading of one field value; Closure: the total closing its parent's headings.</summary>
    public enum DataDimensionType
    {
        Select,
        Closure
    }
}
