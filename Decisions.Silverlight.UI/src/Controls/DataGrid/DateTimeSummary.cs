using System;

namespace Decisions.Silverlight.UI.Controls.DataGrid
{
    public class DateTimeSummary : IGroupSummary
    {
        public int Count { get; private set; }
        public long? Sum { get; private set; }
        public DateTime? Min { get; private set; }
        public DateTime? Max { get; private set; }
        // The number of dates in Sum; Avg divides by it.
        private int dateCount;

        public DateTime? Avg
        {
            get
            {
                if (dateCount != 0)
                {
                    // Sum holds ticks divided by 1000, so the result is scaled back up. Example:
                    // ticks 2000 and 4000 give Sum 6, 6 / 2 * 1000 = 3000.
                    long avg = Sum.Value / dateCount * 1000L;
                    // Returns null instead of letting a negative average make DateTime throw.
                    return avg < DateTime.MinValue.Ticks
                        ? null
                        : new DateTime(avg);
                }
                else
                {
                    return null;
                }
            }
        }

        private void AggregateValue(object fieldValue)
        {
            // Count goes up before conversion, so values that fail to convert still count; they
            // are left out of Sum and of Avg's divisor.
            Count++;

            DateTime? v = null;
            try
            {
                if (fieldValue != null)
                    v = Convert.ToDateTime(fieldValue);
            }
            catch (FormatException)
            { }
            catch (InvalidCastException)
            { }

            if (!v.HasValue)
                return;

            DateTime dt = v.Value;

            // Since the DateTime's can get really big, ticks overflow,
            // so scale the ticks down before calculating sum/avg.
            Sum = Sum == null
                ? dt.Ticks / 1000L
                : Sum + dt.Ticks / 1000L;
            dateCount++;

            Min = Min == null ? dt : new DateTime(Math.Min(Min.Value.Ticks, dt.Ticks));
            Max = Max == null ? dt : new DateTime(Math.Max(Max.Value.Ticks, dt.Ticks));
        }

        #region IGroupSummary Members

        int IGroupSummary.Count { get { return Count; } }
        /// <summary>
        /// Through the interface Sum is always null, because a summed date has no meaning; the
        /// scaled tick total stays internal.
        /// </summary>
        object IGroupSummary.Sum { get { return null; } }
        object IGroupSummary.Min { get { return Min; } }
        object IGroupSummary.Max { get { return Max; } }
        object IGroupSummary.Avg { get { return Avg; } }

        void IGroupSummary.AggregateValue(object value) { AggregateValue(value); }

        #endregion
    }
}
