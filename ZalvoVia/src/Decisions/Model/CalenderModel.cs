/*
 * Holds the state for showing one month. CurrentDay is the reference date, and the other values
 * are derived from it through a settable Calendar, Gregorian by default. It provides the month
 * bounds, the number of leading cells before the first day, formatted month and year text, and the
 * dates of the neighbouring months. It also holds the day and title cell lists, which start empty
 * and are filled elsewhere. CalendarViewModel adds the dates one year back and forward.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using ZalvoVia.Mvc.Host.Models;
using TorveNor.Design.Report.Calendar;

namespace Decisions.Model
{
    /// <summary>
    /// Model Class to store all data that would need to represent
    /// a Month and  all it's days
    /// </summary>
    public class CalenderModel
    {
        private List<CalanderDayModel> _calanderDays;
        public List<CalanderDayModel> CalanderDays
        {
            get { return _calanderDays; }
            set { _calanderDays = value; }
        }
        private List<CalenderDayTitleModel> _calenderDayTitles;
        public List<CalenderDayTitleModel> CalenderDayTitles
        {
            get { return _calenderDayTitles; }
            set { _calenderDayTitles = value; }
        }

        private DateTime _currentDay;
        private Calendar _calendar;
        private string _instanceId;
        private string _contextId;

        /// <summary>
        /// CurrentDay must be assigned before PrevMonth and NextMonth run, because both read it.
        /// The neighbouring month dates are computed only here, so assigning CurrentDay later
        /// leaves PreviousMonthDate and NextMonthDate pointing at the original month.
        /// </summary>
        public CalenderModel(DateTime? dateTime = null)
        {
            Calendar = new GregorianCalendar();
            CurrentDay = dateTime == null ? DateTime.Today : dateTime.Value;

            CalanderDays = new List<CalanderDayModel>();
            CalenderDayTitles = new List<CalenderDayTitleModel>();
            PreviousMonthDate = PrevMonth(CurrentDay);
            NextMonthDate = NextMonth(CurrentDay);
        }
     
        public DateTime CurrentDay
        {
            get { return _currentDay; }
            set { _currentDay = value; }
        }

        public Calendar Calendar
        {
            get { return _calendar; }
            set { _calendar = value; }
        }

        public int PreviousMonthDays()
        {
            return PreviousMonthDays(FirstDateOfMonth(CurrentDay));
        }

        private DateTime? PrevMonth(DateTime dateTime)
        {
            return DateTimeUtilities.AddMonths(dateTime.DiscardDayTime(), -1);
        }

        private DateTime? NextMonth(DateTime dateTime)
        {
            return DateTimeUtilities.AddMonths(dateTime.DiscardDayTime(), 1);
        }

        public int PreviousMonthDays(DateTime firstOfMonth)
        {
            System.DayOfWeek dayOfWeek = Calendar.GetDayOfWeek(firstOfMonth);

            // Counts the days from the culture's first day of the week up to the weekday of
            // firstOfMonth. Adding 7 before the modulo keeps the value non-negative. For example,
            // with a Monday start (1) and a Wednesday first day (3), (3 - 1 + 7) % 7 = 2. When the
            // month starts on the week's first day, the result is 7 rather than 0, so there is
            // always at least one leading day.
            int diff = ((int)dayOfWeek - (int)DateTimeUtilities.GetCurrentDateFormat().FirstDayOfWeek + 7) % 7;
            return diff == 0 ? 7 : diff; ;
        }

        public DateTime FirstDateOfMonth()
        {
            return FirstDateOfMonth(CurrentDay);
        }

        /// <summary>
        /// The result is whatever DiscardDayTime returns. PreviousMonthDays() passes it on as the
        /// first day of the month.
        /// </summary>
        public DateTime FirstDateOfMonth(DateTime dateTime)
        {
            return dateTime.DiscardDayTime();
        }

        public DateTime LastDateOfMonth()
        {
            return LastDateOfMonth(CurrentDay);
        }

        /// <summary>
        /// Returns the last second of the month, using the Calendar's day count. A 30-day month
        /// gives day 30 at 23:59:59, so end-of-month comparisons include that whole final day.
        /// </summary>
        public DateTime LastDateOfMonth(DateTime dateTime)
        {
            var days = Calendar.GetDaysInMonth(dateTime.Year, dateTime.Month);
            return new DateTime(dateTime.Year, dateTime.Month, days,23,59,59);
        }

        public string MonthAndYear
        {
            get { return CurrentDay.ToString("Y", DateTimeUtilities.GetCurrentDateFormat()); }
        }

        public string Month
        {
            get { return CurrentDay.ToString("MMMM", DateTimeUtilities.GetCurrentDateFormat()); }
        }

        public string Year
        {
            get { return CurrentDay.ToString("yyyy", DateTimeUtilities.GetCurrentDateFormat()); }
        }

        public DateTime? NextMonthDate { get; private set; }
        public DateTime? PreviousMonthDate { get; private set; }
        public string InstanceId
        {
            get { return _instanceId; }
            set { _instanceId = value; }
        }
        public string ContextId
        {
            get { return _contextId; }
            set { _contextId = value; }
        }
    }

    public class CalendarViewModel : CalenderModel
    {
        /// <summary>
        /// The base constructor runs first, so CurrentDay is already set when the year dates are
        /// computed. Like the month dates, they are computed only once.
        /// </summary>
        public CalendarViewModel(DateTime? datetime = null) : base(datetime)
        {
            PreviousYearDate = PrevYear(CurrentDay);
            NextYearDate = NextYear(CurrentDay);
        }

        private DateTime? PrevYear(DateTime dateTime)
        {
            return DateTimeUtilities.AddYears(dateTime.DiscardDayTime(), -1);
        }

        private DateTime? NextYear(DateTime dateTime)
        {
            return DateTimeUtilities.AddYears(dateTime.DiscardDayTime(), 1);
        }

        public DateTime? PreviousYearDate { get; private set; }
        public DateTime? NextYearDate { get; private set; } 
    }
}
