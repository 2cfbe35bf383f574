/*
 * Summary used for values that are neither dates nor numbers. It only counts, and Sum, Min, Max
 * and Avg are always null through IGroupSummary.
 */
namespace Decisions.Silverlight.UI.Controls.DataGrid
{
    public class GenericSummary : IGroupSummary
    {
        public int Count { get; private set; }

        private void AggregateValue(object fieldValue)
        {
            // Nulls are skipped, so a group made only of nulls reports Count 0. The numeric
            // summary instead counts every value before trying to convert it.
            if (fieldValue != null)
                Count++;
        }

        #region IGroupSummary Members

        int IGroupSummary.Count { get { return Count; } }
        object IGroupSummary.Sum { get { return null; } }
        object IGroupSummary.Min { get { return null; } }
        object IGroupSummary.Max { get { return null; } }
        object IGroupSummary.Avg { get { return null; } }

        void IGroupSummary.AggregateValue(object value) { AggregateValue(value); }

        #endregion
    }
}
