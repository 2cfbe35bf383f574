/*
 * Declares a part type deriving from SilverPart that adds no settings.
 */
using TorveNor.Design.Properties;
using TorveNor.Design.ConfigurationStorage.Attributes;
using Decisions.Silverlight.UI.Controls;

namespace Welnotec.Components.Page.ApplicationStore
{
    public class AppStorePart : SilverPart
    {

    }
}
