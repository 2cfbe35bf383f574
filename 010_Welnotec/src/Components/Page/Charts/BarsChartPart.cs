/*
 * A ChartPart subclass with only a parameterless constructor; all behavior is inherited.
 */
using Decisions.Silverlight.UI.Controls;

namespace Welnotec.Components.Page.Charts
{
    public class BarsChartPart : ChartPart
	{
		public BarsChartPart() { }
	}
}
