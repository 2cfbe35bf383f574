/*
 * A SilverPart subclass with no members of its own; it behaves as its base.
 */
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;

namespace Welnotec.Components.Page.Logging
{
    public class ClientLogViewerPart : SilverPart
    {
    }
}
