/*
 * A ChartPart subclass whose only member is a parameterless constructor.
 */
using Decisions.Silverlight.UI.Controls;

namespace Welnotec.Components.Page.Charts
{
    public class DotsChartPart : ChartPart
	{
		public DotsChartPart() { }
	}
}
