using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Service;
using TorveNor.Design.UIGeneration.Services;

namespace Welnotec.Components.Page
{

    /// <summary>
    /// Adds no members; all behavior comes from SilverPart.
    /// </summary>
    public class ContactInfoSilverPart : SilverPart
    {
        
    }
}
