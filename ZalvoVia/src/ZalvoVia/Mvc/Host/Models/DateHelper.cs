/*
 * Date helpers that resolve formats and day names against the culture from
 * UserSpecificCache.GetUserCulture, plus calendar arithmetic and day and month comparisons.
 * GetCurrentDateFormat supplies the format info used by the day-name lookups.
 * GetDateTimeFormatString maps a DateTimeFormat value to a pattern, which the formatting wrappers
 * pass to DateTime.ToString. Arithmetic runs on a new GregorianCalendar per call and turns
 * out-of-range results into null instead of exceptions. DataGrid is a plain holder that pairs
 * report column definitions with keyed rows.
 */
using ZalvoVia.Mvc.Host.Helpers;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.Utilities.Data;
using System;
using System.Globalization;

namespace ZalvoVia.Mvc.Host.Models
{
    public static class DateTimeUtilities
    {
        /// <summary>
        /// Returns the user culture's format info with a Gregorian calendar. It uses the culture's
        /// own calendar if that is already Gregorian, otherwise the first Gregorian one among its
        /// optional calendars, otherwise a new GregorianCalendar. The last two paths set Calendar
        /// on the culture's DateTimeFormat object itself.
        /// </summary>
        public static DateTimeFormatInfo GetCurrentDateFormat()
        {
            var ci = UserSpecificCache.GetUserCulture();
            if (ci.Calendar is GregorianCalendar)
            {
                return ci.DateTimeFormat;
            }

            foreach (Calendar calendar in ci.OptionalCalendars)
            {
                if (calendar is GregorianCalendar)
                {
                    DateTimeFormatInfo info = ci.DateTimeFormat;
                    info.Calendar = calendar;
                    return info;
                }
            }

            DateTimeFormatInfo info2 = ci.DateTimeFormat;
            info2.Calendar = new GregorianCalendar();
            return info2;

        }

        /// <summary>
        /// GregorianCalendar.AddDays throws ArgumentOutOfRangeException, a subclass of
        /// ArgumentException, when the result falls outside the supported range, so the caller gets
        /// null instead.
        /// </summary>
        public static DateTime? AddDays(DateTime time, int days)
        {
            Calendar calendar = new GregorianCalendar();
            try
            {
                return calendar.AddDays(time, days); 
            }
            catch (ArgumentException)
            {
                return null;
            }
            
        }

        /// <summary>
        /// Same null-on-out-of-range rule as AddDays.
        /// </summary>
        public static DateTime? AddMonths(DateTime time, int months)
        {
            Calendar calendar = new GregorianCalendar();
            try
            {
                return calendar.AddMonths(time, months);
            }
            catch (ArgumentException)
            {
                return null;
            }
            
        }

        public static DateTime? AddYears(DateTime time, int years)
        {
            Calendar calendar = new GregorianCalendar();
            try
            {
                return calendar.AddYears(time, years);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// Compares dates only, so two times on the same day give 0. DiscardTime never returns null
        /// for a value argument, so .Value cannot fail here.
        /// </summary>
        public static int CompareDays(this DateTime dt1, DateTime dt2)
        {
            return DateTime.Compare(DiscardTime(dt1).Value, DiscardTime(dt2).Value);
        }

        /// <summary>
        /// Signed month distance that ignores days: March of one year against November of the year
        /// before gives 1 * 12 + (3 - 11) = 4.
        /// </summary>
        public static int CompareYearMonth(DateTime dt1, DateTime dt2)
        {
            return (dt1.Year - dt2.Year) * 12 + (dt1.Month - dt2.Month);
        }

        public static DateTime? DiscardTime(DateTime? d)
        {
            if (!d.HasValue)
            {
                return null;
            }

            return d.Value.Date;
        }

        /// <summary>
        /// Returns midnight on the first of the month. The constructor yields Kind Unspecified
        /// whatever the input's Kind.
        /// </summary>
        public static DateTime DiscardDayTime(this DateTime d)
        {
            return new DateTime(d.Year, d.Month, 1, 0, 0, 0);
        }

        

        /// <summary>
        /// The index counts from the culture's first day of the week, not from Sunday. With
        /// FirstDayOfWeek Monday (1), index 6 maps to (6 + 1) % 7 = 0, which is Sunday's name.
        /// Indexes outside 0 to 6 return an empty string.
        /// </summary>
        public static string GetDayName(int index)
        {
            if (index < 0 || index > 6)
                return String.Empty;
            return DateTimeUtilities.GetCurrentDateFormat().DayNames[(index + (int)GetCurrentDateFormat().FirstDayOfWeek) % 7];
        }

        /// <summary>
        /// Same mapping as GetDayName, over ShortestDayNames.
        /// </summary>
        public static string GetShortestDayName(int index)
        {
            if (index < 0 || index > 6)
                return String.Empty;
            return DateTimeUtilities.GetCurrentDateFormat().ShortestDayNames[(index + (int)GetCurrentDateFormat().FirstDayOfWeek) % 7];
        }

        /// <summary>
        /// rangeEnd stops at 23:59:59 with no fractional seconds, and both values have Kind
        /// Unspecified.
        /// </summary>
        public static void GetDateTimeRangeForDay(DateTime day, out DateTime rangeStart, out DateTime rangeEnd)
        {
            rangeStart = new DateTime(day.Year, day.Month, day.Day);
            rangeEnd = new DateTime(rangeStart.Year, rangeStart.Month, rangeStart.Day, 23, 59, 59);
        
        }


        public static string DateTimeFormatting(DateTime dateTime, DateTimeFormat format)
        {
            
            // The pattern comes from the user culture, but ToString gets no format provider, so
            // the current thread culture supplies month names and separators.
            return dateTime.ToString(
                DateTimeUtilities.GetDateTimeFormatString(format));
        }

        public static string ToShortDate(this DateTime dateTime)
        {
            return dateTime.ToString(DateTimeUtilities.GetShortDateFormat());
        }

        public static string GetShortDateFormat()
        {
            return DateTimeUtilities.GetDateTimeFormatString(DateTimeFormat.ShortDate);
        }

        public static string GetDefaultDateTimeFormat()
        {
            return DateTimeUtilities.GetDateTimeFormatString(DateTimeFormat.Default);
        }

        /// <summary>
        /// A null culture falls back to the user culture. Year, Month and Day use fixed patterns
        /// that do not depend on culture. Any value not listed, Default included, gets the short
        /// date pattern plus the long time pattern.
        /// </summary>
        public static string GetDateTimeFormatString(DateTimeFormat dateTimeFormat, CultureInfo cultureInfo = null)
        {
            if (cultureInfo == null)
                cultureInfo = UserSpecificCache.GetUserCulture();
            
            var dtfi = cultureInfo.DateTimeFormat;
            string format;
            switch (dateTimeFormat)
            {
                case DateTimeFormat.ShortTime:
                    format = dtfi.ShortTimePattern;
                    break;
                case DateTimeFormat.LongTime:
                    format = dtfi.LongTimePattern;
                    break;
                case DateTimeFormat.ShortDate:
                    format = dtfi.ShortDatePattern;
                    break;
                case DateTimeFormat.LongDate:
                    format = dtfi.LongDatePattern;
                    break;
                case DateTimeFormat.FullShortTime:
                    format = string.Format("{0} {1}", dtfi.ShortDatePattern, dtfi.ShortTimePattern);
                    break;
                case DateTimeFormat.FullLongTime:
                    format = string.Format("{0} {1}", dtfi.LongDatePattern, dtfi.LongTimePattern);
                    break;
                case DateTimeFormat.FullDateTime:
                    format = dtfi.FullDateTimePattern;
                    break;
                case DateTimeFormat.YearMonth:
                    format = dtfi.YearMonthPattern;
                    break;
                case DateTimeFormat.MonthDay:
                    format = dtfi.MonthDayPattern;
                    break;
                case DateTimeFormat.Year:
                    format = "yyyy";
                    break;
                case DateTimeFormat.Month:
                    format = "MM";
                    break;
                case DateTimeFormat.Day:
                    format = "dd";
                    break;
                default:
                    format = string.Format("{0} {1}", dtfi.ShortDatePattern, dtfi.LongTimePattern);
                    break;
            }
            return format;
        }

        /// <summary>
        /// A null user culture gives an empty string rather than an exception.
        /// </summary>
        public static string GetCurrencySymbol()
        {
            var culture = UserSpecificCache.GetUserCulture();
            return culture != null ? culture.NumberFormat.CurrencySymbol : String.Empty;
        }
        
        
    }

    /// <summary>
    /// Each row pairs a string with a ReportRow, and nothing here checks that the rows match
    /// Columns.
    /// </summary>
    public class DataGrid
    {
        private ReportColumnInfo[] columns;

        public ReportColumnInfo[] Columns
        {
            get { return columns; }
            set { columns = value; }
        }

        private Tuple<string , ReportRow>[] rows;

        public Tuple<string , ReportRow>[] Rows
        {
            get { return rows; }
            set { rows = value; }
        }
    }
}
