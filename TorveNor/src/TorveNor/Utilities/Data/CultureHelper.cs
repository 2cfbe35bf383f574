/*
 * Maps a NumberFormat to a composite format string for string.Format. For example, Number gives
 * N0, so 1234.4 prints as "1,234" in an en-US culture. Any unlisted value gives plain "{0}".
 */
namespace TorveNor.Utilities.Data
{
    /// <summary>Format strings of the numeric formats.</summary>
    public static class CultureHelper
    {
        public static string GetNumberFormatString(NumberFormat format)
        {
            switch (format)
            {
                case NumberFormat.Number: return "{0:N0}";
                case NumberFormat.Decimal: return "{0:N}";
                case NumberFormat.Currency: return "{0:C}";
                case NumberFormat.Percent: return "{0:P}";
                default: return "{0}";
            }
        }
    }
}
