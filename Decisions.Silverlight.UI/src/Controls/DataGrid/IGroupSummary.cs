/*
 * Group summary fed one value at a time through AggregateValue, exposing count, sum, min, max and
 * average.
 */
using Decisions.Silverlight.UI.Controls.DataGrid;

namespace Decisions.Silverlight.UI.Controls.DataGrid
{
    public interface IGroupSummary
    {
        int Count { get; }
        object Sum { get; }
        object Min { get; }
        object Max { get; }
        object Avg { get; }
        void AggregateValue(object value);
    }
}
