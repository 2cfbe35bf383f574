namespace Decisions.Silverlight.UI.Controls.Charting
{
    /// <summary>One aggregated value a chart plots.</summary>
    public class AggregatedDataItem
    {
    }
}
