using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Service;
using TorveNor.Design.UIGeneration.Services;

namespace Welnotec.Components.Page.Charts
{
    /// <summary>
    /// Inherits all chart behavior from ChartPart unchanged.
    /// </summary>
    public class CountersChartPart : ChartPart
    {

    }
}
