/*
 * Declares a subclass of FolderDataSilverPart that adds no members, so all of its behavior comes
 * from the base class.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using Welnotec.Components;

namespace Welnotec.Components.Page.FolderData
{
    public class FolderDataTextBoxPart : FolderDataSilverPart
    {
    }
}
