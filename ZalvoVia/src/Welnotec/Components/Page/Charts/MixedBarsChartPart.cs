/*
 * Declares MixedBarsChartPart, which derives from ChartPart and adds no members.
 */
namespace Welnotec.Components.Page.Charts
{
    public class MixedBarsChartPart : ChartPart
    {

    }
}
