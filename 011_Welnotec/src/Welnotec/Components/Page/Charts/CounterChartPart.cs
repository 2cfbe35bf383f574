/*
 * A ChartPart subclass with no members of its own; it behaves as ChartPart.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;

namespace Welnotec.Components.Page.Charts
{
    public class CounterChartPart : ChartPart
    {
    }
}
