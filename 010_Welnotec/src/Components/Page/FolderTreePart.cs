using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;

namespace Welnotec.Components.Page
{
    /// <summary>
    /// Defines a new Silverlight part for a Silverlight page to Inherits or used as is
    /// </summary>
    public class FolderTreePart:SilverPart
    {


    }
}
