/*
 * Designer handler supplying a quick-add handler and a toolbox tree model.
 */
using Decisions.Silverlight.UI.Tree;

namespace Decisions.Silverlight.UI.Forms
{
    public interface IDesignerHandler
    {
        IFormQuickAddHandler QuickAddHandler { get; }
        ISilverNodeModel ToolboxModel { get; }

    }
}
