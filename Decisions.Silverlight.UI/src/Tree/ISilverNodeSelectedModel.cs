using System.Windows;

namespace Decisions.Silverlight.UI.Tree
{
    /// <summary>
    /// Extends the ISilverNodeModel interface to add the IsSelected property.
    /// Note that it is assigned to by the SilverTreeView when constructing a TreeNode so that the TreeNode
    /// can adequately show it should be selected/partially selected, but the property doesn't
    /// actually determine the selection state.  Instead, the TreeView just doesn't try to assign it
    /// if the Model doesn't explicitly implement this property, e.g. doesn't explicitly support this manner of
    /// selection (i.e. there are an implicit number of selected items).
    /// </summary>
    public interface ISilverNodeSelectedModel : ISilverNodeModel
    {
        /// <summary>
        /// Gets whether the node should be selected
        /// </summary>
        bool IsSelected { get; }

    }
}
