namespace Welnotec.Components
{
    /// <summary>How a number box formats its value: as typed, as a number with separators, as currency, or as the settings given.</summary>
    public enum NumberFormatOptions
    {
        None,
        Number,
        Currency,
        OnlySpecified
    }
}
