namespace TorveNor.Design.Report
{
    /// <summary>A chart of the kind Counters.</summary>
    public class CountersChartInfo : ChartInfo
    {
        public CountersChartInfo()
        {
            ChartType = ChartType.Counters;
        }
    }
}
