// Stand-in for the Silverlight Toolkit's charting LegendItem (one entry of a chart legend); named only in a contract.
namespace System.Windows.Controls.DataVisualization.Charting
{
	public class LegendItem : ContentControl
	{
	}
}
