namespace TorveNor.Utilities.Data
{
    /// <summary>How a date and time value is shown: which of the culture's patterns (or parts) is used.</summary>
    public enum DateTimeFormat
    {
        Default,
        ShortTime,
        LongTime,
        ShortDate,
        LongDate,
        FullShortTime,
        FullLongTime,
        FullDateTime,
        YearMonth,
        MonthDay,
        Year,
        Month,
        Day,
        EnglishLongDate,
        DateTime,
        DotNetCustom
    }
}
