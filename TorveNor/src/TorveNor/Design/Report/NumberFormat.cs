namespace TorveNor.Design.Report
{
    /// <summary>How a numeric column is formatted (general, currency, fixed decimal, number with separators, percent).</summary>
    public enum NumberFormat
    {
        General,
        Currency,
        Decimal,
        Number,
        Percent
    }
}
