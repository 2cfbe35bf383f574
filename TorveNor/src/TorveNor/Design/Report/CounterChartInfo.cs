namespace TorveNor.Design.Report
{
    /// <summary>A chart of the kind Counter.</summary>
    public class CounterChartInfo : ChartInfo
    {
        public CounterChartInfo()
        {
            ChartType = ChartType.Counter;
        }
    }
}
