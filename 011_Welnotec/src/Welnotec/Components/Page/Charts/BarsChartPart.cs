/*
 * Declares five ChartPart subclasses, from BarsChartPart through WinLooseBarsChartPart, none of
 * which adds members. Each inherits all properties and behaviour from ChartPart unchanged, so they
 * differ only as types, which lets code tell the variants apart by class.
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
using TorveNor;
using Decisions.Silverlight.UI.Charts.Rendering;
using Decisions.Silverlight.UI.Charts.ChartData;
using Decisions.Silverlight.UI.Charts;
using Decisions.Silverlight.UI.DataEditors;

namespace Welnotec.Components.Page.Charts
{
	public class BarsChartPart : ChartPart
	{
	}

	public class SimpleBarsChartPart : ChartPart
	{
	}

	public class MixedBarsChartPart : ChartPart
	{
	}

	public class StackedBarsChartPart : ChartPart
	{
	}

	public class WinLooseBarsChartPart : ChartPart
	{
	}
}
