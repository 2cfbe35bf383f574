/*
 * Builds the cells of a month calendar. Each cell derives from AbstractCalenderDayModel, which
 * turns a position number into a letter from "a" to "g". CalanderDayModel describes one date,
 * checked against a CalenderModel: it flags dates outside that model's month and today's date. It
 * also filters the month's calendar items down to those that start on this date.
 * CalenderDayTitleModel carries only a heading text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalvoVia.Mvc.Host.Models;
using TorveNor.Design.Report.Calendar;

namespace Decisions.Model
{
    /// <summary>
    /// Model Class used to represent behaviour, and content related
    /// to a particular day
    /// </summary>
    public abstract class AbstractCalenderDayModel
    {
        private string _blockCharacter;

        protected AbstractCalenderDayModel(int sequenceNo)
        {
            BlockCharacter = GetBlockChar(sequenceNo);
        }
        public string BlockCharacter
        {
            get { return _blockCharacter; }
            private set{ _blockCharacter = value; }
        }
        /// <summary>
        /// Maps a position onto seven letters by taking the remainder modulo 7. For example, 9
        /// gives 2, which is "c", and 14 gives 0, which is "a". In C# the remainder of a negative
        /// number is negative, so a negative input matches no case.
        /// </summary>
        public static string GetBlockChar(int sequenceNo)
        {
            sequenceNo %= 7;

            switch (sequenceNo)
            {
                case 0:
                    return "a";
                case 1:
                    return "b";
                case 2:
                    return "c";
                case 3:
                    return "d";
                case 4:
                    return "e";
                case 5:
                    return "f";
                case 6:
                    return "g";
            }
            // This is reached only for negative sequence numbers, so BlockCharacter becomes null.
            return null;
        }
    }
    public class CalanderDayModel : AbstractCalenderDayModel
    {
        private DateTime _day;
        private int _itemCount;
        private bool _isInactive;
        private bool _isToday;
        private string _contextId;
        private IEnumerable<CalendarItem> _calendarItems;
        private string _dayId;

        /// <summary>
        /// IsInactive is true unless CompareYearMonth returns 0 for this day against the calendar's
        /// CurrentDay. IsToday uses full DateTime equality, so a day that carries a time of day
        /// never matches DateTime.Today. DayId is a fresh GUID, so two models built for the same
        /// date get different IDs.
        /// </summary>
        public CalanderDayModel(DateTime day, int seqNo, CalenderModel calenderModel, IEnumerable<CalendarItem> calenderItemsForMonth)
            : base(seqNo)
        {
            Day = day;
            IsInactive = !(DateTimeUtilities.CompareYearMonth(day, calenderModel.CurrentDay)  == 0);
            IsToday = day == DateTime.Today;

            // Where is deferred. Count() below runs the filter once to fix ItemCount, and every
            // later enumeration of CalenderItemsForDay runs it again over calenderItemsForMonth.
            // ItemCount therefore does not follow later changes to that source.
            CalenderItemsForDay = calenderItemsForMonth.Where(item => IncludeCalendarItem(item, day));

            ItemCount = CalenderItemsForDay.Count();
            DayId = Guid.NewGuid().ToString();
        }

        public DateTime Day
        {
            get { return _day; }
            set { _day = value; }
        }

        public int ItemCount
        {
            get { return _itemCount; }
            set { _itemCount = value; }
        }

        public bool IsInactive
        {
            get { return _isInactive; }
            set { _isInactive = value; }
        }

        public bool IsToday
        {
            get { return _isToday; }
            set { _isToday = value; }
        }

        public string ContextId
        {
            get { return _contextId; }
            set { _contextId = value; }
        }

        public IEnumerable<CalendarItem> CalenderItemsForDay
        {
            get { return _calendarItems; }
            set { _calendarItems = value; }
        }

        private bool IncludeCalendarItem(CalendarItem item, DateTime date)
        {
            //Comparing with only the date, no time
            return (item.StartDate.CompareDays(date) == 0);
        }

        public string DayId
        {
            get { return _dayId; }
            set { _dayId = value; }
        }
    }

    public class CalenderDayTitleModel :AbstractCalenderDayModel
    {
        private string _dayName;
        public CalenderDayTitleModel(string dayTitle, int sequenceNo): base(sequenceNo)
        {
            DayName = dayTitle;
        }

        public string DayName
        {
            get { return _dayName; }
            set { _dayName = value; }
        }
    }
}
