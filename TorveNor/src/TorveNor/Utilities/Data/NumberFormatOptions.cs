namespace TorveNor.Utilities.Data
{
    /// <summary>How a number field or label formats its value: not at all, as a number, as currency, or only with the settings given.</summary>
    public enum NumberFormatOptions
    {
        None,
        Number,
        Currency,
        OnlySpecified
    }
}
