namespace TorveNor.Utilities.Data
{
    /// <summary>The standard numeric format a grid column shows its numbers in.</summary>
    public enum NumberFormat
    {
        General,
        Number,
        Decimal,
        Currency,
        Percent
    }
}
