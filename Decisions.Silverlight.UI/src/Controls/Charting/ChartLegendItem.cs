namespace Decisions.Silverlight.UI.Controls.Charting
{
    /// <summary>One entry of a chart's legend.</summary>
    public class ChartLegendItem
    {
    }
}
