namespace TorveNor.Design.Report
{
    /// <summary>A chart of the kind Gauge.</summary>
    public class GaugeChartInfo : ChartInfo
    {
        public GaugeChartInfo()
        {
            ChartType = ChartType.Gauge;
        }
    }
}
