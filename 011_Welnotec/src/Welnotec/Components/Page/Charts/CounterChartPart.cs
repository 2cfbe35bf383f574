using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Service;
using TorveNor.Design.UIGeneration.Services;

namespace Welnotec.Components.Page.Charts
{
    /// <summary>
    /// Inherits every chart setting and all save logic from ChartPart unchanged.
    /// </summary>
    public class CounterChartPart : ChartPart
    {
    }
}
