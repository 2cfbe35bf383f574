using System.Windows;

namespace Decisions.Silverlight.UI.Tree
{
    /// <summary>
    /// Extends the ISilverNodeModel interface to add the IsExpanded property.
    /// Note that this is essentially a one-way interface (reading assignments from
    /// SilverTreeView, not writing assignments to SilverTreeView)
    /// </summary>
    public interface ISilverNodeExpandedModel : ISilverNodeModel
    {
        /// <summary>
        /// Gets whether the node should be expanded
        /// </summary>
        bool IsExpanded { get; }

    }
}
