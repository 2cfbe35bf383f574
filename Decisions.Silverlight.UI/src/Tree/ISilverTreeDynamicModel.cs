using System.Windows;

namespace Decisions.Silverlight.UI.Tree
{

    /// <summary>
    /// Handler for nodes being added to or removed from a tree model.
    /// </summary>
    public delegate void SilverTreeModelEventHandler(ISilverTreeModel sender, SilverTreeModelEventArgs args);
    /// <summary>
    /// Extends the ISilverTreeModel interface with events raised when nodes are added or removed.
    /// </summary>
    public interface ISilverTreeDynamicModel : ISilverTreeModel
    {
        /// <summary>
        /// Raised when the node set changes, so views can update without a full reload.
        /// </summary>
        event SilverTreeModelEventHandler NodeAdded;
        event SilverTreeModelEventHandler NodeRemoved;
    }
}
