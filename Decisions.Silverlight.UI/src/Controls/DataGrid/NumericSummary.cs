/*
 * Numeric group summary. Each value is converted to double and folded into running Sum, Min and
 * Max, and Avg divides Sum by Count.
 */
using System;

namespace Decisions.Silverlight.UI.Controls.DataGrid
{
    public class NumericSummary : IGroupSummary
    {
        public int Count { get; private set; }
        public Double? Sum { get; private set; }
        public Double? Min { get; private set; }
        public Double? Max { get; private set; }

        public Double? Avg { get { return Count == 0 ? null : Sum / Count; } }

        private void AggregateValue(object fieldValue)
        {
            // Count rises before conversion, so values that fail to convert still count and pull
            // Avg down. For example, 4, 6 and "x" give Sum 10, Count 3 and Avg about 3.33. A null
            // converts to 0 and is summed.
            Count++;

            double d = Double.NaN;
            try
            {
                d = Convert.ToDouble(fieldValue);
            }
            catch (FormatException)
            { }
            catch (InvalidCastException)
            { }

            // NaN marks a failed conversion, but a value that is itself NaN is skipped the same
            // way.
            if (Double.IsNaN(d))
                return;

            Sum = Sum == null ? d : Sum + d;
            Min = Min == null ? d : Math.Min(Min.Value, d);
            Max = Max == null ? d : Math.Max(Max.Value, d);
        }

        #region IGroupSummary Members

        int IGroupSummary.Count { get { return Count; } }
        object IGroupSummary.Sum { get { return Sum; } }
        object IGroupSummary.Min { get { return Min; } }
        object IGroupSummary.Max { get { return Max; } }
        object IGroupSummary.Avg { get { return Avg; } }

        void IGroupSummary.AggregateValue(object value) { AggregateValue(value); }

        #endregion
    }
}
