/*
 * Accumulates one group's aggregates for a column. The constructor picks a summary strategy from
 * the runtime type of the first value (DateTime, a built-in numeric type, or anything else) and
 * feeds that value in. Later values go through AggregateValue to the same strategy, so the first
 * value fixes the kind of summary for the whole group. GetValue maps a CalculationType to the
 * matching aggregate.
 */
using TorveNor.Design.Report;
using System;
using System.Linq;

namespace Decisions.Silverlight.UI.Controls.DataGrid
{
    public class GroupData
    {
        private IGroupSummary groupSummary;

        public GroupData(object initialValue)
        {
            // A null first value matches neither test and gets a GenericSummary. That group then
            // only counts later numbers and never sums them.
            if (IsDateTime(initialValue))
                groupSummary = new DateTimeSummary();
            else if (IsNumeric(initialValue))
                groupSummary = new NumericSummary();
            else
                groupSummary = new GenericSummary();

            AggregateValue(initialValue);
        }

        public int Count
        {
            get { return groupSummary != null ? groupSummary.Count : 0; }
        }

        public object Sum
        {
            get { return groupSummary != null ? groupSummary.Sum : null; }
        }

        public object Min
        {
            get { return groupSummary != null ? groupSummary.Min : null; }
        }

        public object Max
        {
            get { return groupSummary != null ? groupSummary.Max : null; }
        }

        public object Avg
        {
            get { return groupSummary != null ? groupSummary.Avg : null; }
        }

        public void AggregateValue(object fieldValue)
        {
            if (groupSummary != null)
                groupSummary.AggregateValue(fieldValue);
        }

        public object GetValue(CalculationType type)
        {
            // Any CalculationType not tested here falls to the last branch and returns the count
            // boxed as an int.
            if (type == CalculationType.Sum)
                return Sum;
            else if (type == CalculationType.Average)
                return Avg;
            else if (type == CalculationType.Minimum)
                return Min;
            else if (type == CalculationType.Maximum)
                return Max;
            else
                return Count;
        }

        private static bool IsDateTime(object value)
        {
            return value is DateTime;
        }

        private static bool IsNumeric(object value)
        {
            // These are exact runtime type tests. A boxed nullable tests as its underlying type,
            // but numeric strings and char values are not treated as numeric.
            return value is byte || value is sbyte || value is float || value is short
                || value is int || value is long || value is ushort || value is uint
                || value is ulong || value is decimal || value is double;
        }

        /// <summary>
        /// Returns true for the same types that get a date or numeric summary in the constructor.
        /// </summary>
        private static bool CanAggregateValue(object value)
        {
            return IsDateTime(value) || IsNumeric(value);
        }
    }
}
