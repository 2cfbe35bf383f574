/*
 * A SilverPart subclass with no members of its own; it behaves as its base.
 */
using Decisions.Silverlight.UI.Controls;

namespace Welnotec.Components.CMS
{
    public class CMSContentEditorSilverPart : SilverPart
    {
        
    }
}
