/*
 * A chart part that adds no members of its own; all of its data and behavior come from ChartPart.
 */
using Decisions.Client;
using TorveNor;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using Welnotec.Common;
using Welnotec.Common.Entities.Charting;
using Welnotec.Components.Components.Charting;
using Welnotec.Components.Components.Charting.Series;
using Welnotec.Components.Components.Charting.ValueMaps;
using Welnotec.Components.Page.Charts;

namespace Welnotec.Components.Page.Charts
{
    public class GaugesChartPart : ChartPart
    {
    }
}
