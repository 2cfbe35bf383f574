using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.Flow.Service;
using TorveNor.Design.UIGeneration.Services;

namespace Welnotec.Components.CMS
{
    /// <summary>
    /// Adds no members; behaves as a plain SilverPart.
    /// </summary>
    public class CMSContentEditorSilverPart : SilverPart
    {
        
    }
}
