// Stand-in for the Silverlight Toolkit's charting DataPoint (a point drawn by a series); named only in a contract.
namespace System.Windows.Controls.DataVisualization.Charting
{
	public abstract class DataPoint : Control
	{
	}
}
