using System;
using System.Globalization;

namespace TorveNor.Utilities
{
    public static class DateUtilities
    {
        /// <summary>The server's current local time.</summary>
        public static DateTime Now()
        {
            return DateTime.Now;
        }

        /// <summary>The time as the user's time zone shows it (a local or unspecified time is taken as server time).</summary>
        public static DateTime ToUserTime(DateTime time, TimeZoneInfo userTimeZone)
        {
            if (userTimeZone == null) return time;
            DateTime utc = time.Kind == DateTimeKind.Utc ? time : TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(time, DateTimeKind.Local));
            return DateTime.SpecifyKind(TimeZoneInfo.ConvertTimeFromUtc(utc, userTimeZone), DateTimeKind.Unspecified);
        }

        /// <summary>
        /// Reads a date typed by the user, in <paramref name="format"/> or else any form of <paramref name="culture"/>; a text
        /// with only a time takes its date from <paramref name="current"/>. Null (and <paramref name="result"/> false) when it is no date.
        /// </summary>
        public static DateTime? ParseTextDate(DateTime? current, string text, out bool result, CultureInfo culture, string format)
        {
            DateTime parsed = default(DateTime);
            result = !string.IsNullOrWhiteSpace(text)
                && (!string.IsNullOrEmpty(format) && DateTime.TryParseExact(text.Trim(), format, culture, DateTimeStyles.AllowWhiteSpaces, out parsed)
                    || DateTime.TryParse(text, culture, current.HasValue ? DateTimeStyles.NoCurrentDateDefault : DateTimeStyles.None, out parsed));
            if (!result) return null;
            if (current.HasValue && parsed.Date == DateTime.MinValue.Date) parsed = current.Value.Date + parsed.TimeOfDay;
            return parsed;
        }
    }
}
