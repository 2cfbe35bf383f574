/*
 * A ChartPart subclass with only an empty constructor; everything else is inherited.
 */
using Decisions.Silverlight.UI.Controls;

namespace Welnotec.Components.Page.Charts
{
    public class PieChartPart : ChartPart
	{
		public PieChartPart() { }
    }
}
