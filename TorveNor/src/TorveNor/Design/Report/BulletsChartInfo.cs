namespace TorveNor.Design.Report
{
    /// <summary>A chart of the kind Bullets.</summary>
    public class BulletsChartInfo : ChartInfo
    {
        public BulletsChartInfo()
        {
            ChartType = ChartType.Bullets;
        }
    }
}
