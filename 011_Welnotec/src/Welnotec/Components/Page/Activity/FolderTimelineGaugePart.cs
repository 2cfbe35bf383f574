/*
 * Declares a designer part type that adds no members of its own and takes all of its behavior from
 * SilverPart.
 */
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using Welnotec.Components;

namespace Welnotec.Components.Page.Activity
{
    public class FolderTimelineGaugePart : SilverPart
    {
    }
}
