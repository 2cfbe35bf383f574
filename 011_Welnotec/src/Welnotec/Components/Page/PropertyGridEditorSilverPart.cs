/*
 * An empty SilverPart subclass that declares no members of its own.
 */
using System.Windows;
using Decisions.Silverlight.UI.Controls;

namespace Welnotec.Components.Page
{
    public class PropertyGridEditorSilverPart : SilverPart
    {
    }
}
