using System.Windows.Controls;
using System.Windows.Markup;

namespace Decisions.Silverlight.UI.Tree
{
    /// <summary>
    /// Allows a node model to denote actions associated, such as for a context menu
    /// </summary>
    public interface ISilverNodeActionModel
    {
        /// <summary>
        /// Check HasActions before asking for context menu actions.
        /// </summary>
        bool HasActions { get; }
        Decisions.Silverlight.UI.Controls.ContextMenuItem[] GetActions();
        
    }
}
