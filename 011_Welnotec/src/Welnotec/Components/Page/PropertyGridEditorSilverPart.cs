using Welnotec.ClientControls.Primitives;
using System.Windows.Controls;
using System.Windows;
using Welnotec.ClientControls.Layouts;
using Welnotec.ClientControls.Layouts.TreeView.Primitives;
using Decisions.Silverlight.UI.Controls;

namespace Welnotec.Components.Page
{
    /// <summary>
    /// Adds nothing to SilverPart; exists as its own type for the designer to place.
    /// </summary>
    public class PropertyGridEditorSilverPart : SilverPart
    {
    }
}
