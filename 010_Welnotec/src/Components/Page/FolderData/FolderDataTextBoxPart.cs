/*
 * Text box part that only inherits FolderDataSilverPart's data settings.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;

namespace Welnotec.Components.Page.FolderData
{

    public class FolderDataTextBoxPart : FolderDataSilverPart
    {

    }
    
}
