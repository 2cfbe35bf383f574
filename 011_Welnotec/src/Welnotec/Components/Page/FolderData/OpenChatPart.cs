/*
 * Declares a part type on SilverPart that adds no members, so all of its behaviour comes from the
 * base class.
 */
using TorveNor;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;

using Decisions.Silverlight.UI.Utilities;
using Decisions.Silverlight.UI.Core.FormDesignerModel;

namespace Welnotec.Components.Page.FolderData
{
    public class OpenChatPart : Decisions.Silverlight.UI.Controls.SilverPart
    {
    }
}
