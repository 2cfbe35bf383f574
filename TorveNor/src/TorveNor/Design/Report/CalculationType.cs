namespace TorveNor.Design.Report
{
    /// <summary>How a report column's values are summed up.</summary>
    public enum CalculationType
    {
        Count,
        Sum,
        Average,
        Minimum,
        Maximum
    }
}
