namespace TorveNor.Design.Report
{
	/// <summary>The kinds of chart a report can show (the names its callers use).</summary>
	public enum ChartType
	{
		NoChart,
		BarChart,
		SimpleBarChart,
		MixedBar,
		Stackedbars,
		ColumnsChart,
		LineChart,
		AreaChart,
		DotsChart,
		BubbleChart,
		Pie,
		Ring,
		Gauge,
		Counter,
		Counters,
		Bullets,
		WinLoss
	}
}
