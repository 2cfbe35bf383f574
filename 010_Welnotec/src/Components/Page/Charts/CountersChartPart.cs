/*
 * Another ChartPart subclass with no members of its own, so all its settings, notifications and
 * Save and Read handling come from ChartPart.
 */
using Decisions.Composition.WebApi;
using Decisions.Silverlight.UI.CalcutronApi.BuildPages;
using Decisions.Silverlight.UI.CalcutronApi.BuildPages.ComponentExperts;
using TorveNor.Design.Properties.Attributes.UserRoles;
using TorveNor.Drawing;
using Decisions.Silverlight.UI.CalcutronApi.BuildPages.Components;

namespace Welnotec.Components.Page.Charts
{
    public class CountersChartPart : ChartPart
    {
    }
}
