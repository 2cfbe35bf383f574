/*
 * An empty SilverPart subclass: no fields, properties or methods are added, so it carries only
 * what SilverPart provides.
 */
using Decisions.Silverlight.UI.CalcutronApi.BuildPages;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.UITypeEditors.Attributes;
using TorveNor.Drawing;
using System.Web;

namespace Welnotec.Components.Page.Logging
{
    public class ClientLogViewerPart : Decisions.Silverlight.UI.Controls.SilverPart
    {
    }
}
