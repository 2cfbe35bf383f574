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
		WinLoss,
		Clustered_Area = AreaChart,
		Clustered_Bar = BarChart,
		Clustered_Column = ColumnsChart,
		Stacked_Bar = Stackedbars,
		Stacked_Column = Stackedbars,
		Bar_Line_Combo = MixedBar,
		Stacked_Area = AreaChart
	}
}
