/*
 * A page part with no members of its own; everything it does comes from the SilverPart base class.
 */
using Decisions.Client;
using TorveNor;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Page;
using TorveNor.Design.Page.Layouts;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer.Services.Image;

namespace Welnotec.Components.Page
{
    public class ImageViewerSilverPart : Decisions.Silverlight.UI.Controls.SilverPart
    {
    }
}
