/*
 * A ChartPart subclass that declares only a public parameterless constructor, so all its settings
 * come from ChartPart.
 */
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;

namespace Welnotec.Components.Page.Charts
{
    public class BubblesChartPart : ChartPart
	{
		public BubblesChartPart() { }
	}
}
