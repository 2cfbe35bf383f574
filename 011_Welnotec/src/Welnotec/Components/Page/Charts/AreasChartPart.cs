/*
 * Declares AreasChartPart as a ChartPart subclass with no members of its own. All its properties
 * and behaviour are inherited, and it differs from the other ChartPart subclasses only by being a
 * separate type.
 */
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.Properties.Providers;
using TorveNor.Design.Flow.Mapping;
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.Project;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow;
using TorveNor.ServiceLayer.Services.ContextData;
using System.Windows;
using Decisions.Silverlight.UI.Charts.Rendering;
using Decisions.Silverlight.UI.Charts.ChartData;
using Decisions.Silverlight.UI.Charts;
using Decisions.Silverlight.UI.DataEditors;

namespace Welnotec.Components.Page.Charts
{
	public class AreasChartPart : ChartPart
	{
	}
}
