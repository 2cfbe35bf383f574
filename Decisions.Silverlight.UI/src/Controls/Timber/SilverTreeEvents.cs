using System.Windows;
using Decisions.Silverlight.UI.Tree;

namespace Decisions.Silverlight.UI.Controls.Timber
{
    /// <summary>
    /// Event handler for when a tree node gets dragged/dropped
    /// </summary>
    public delegate void SilverTreeDragEventHandler(object sender, SilverTreeDragEventArgs args);
    /// <summary>
    /// Handler for tree node events other than drag and drop.
    /// </summary>
    public delegate void SilverTreeNodeEventHandler(object sender, SilverTreeNodeEventArgs args);

}
