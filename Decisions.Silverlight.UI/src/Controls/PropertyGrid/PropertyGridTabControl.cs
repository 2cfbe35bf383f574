using System.Windows.Controls;
using Decisions.Silverlight.UI.Contexts;
using Decisions.Silverlight.UI.Controls.PropertyGrid.Model;
using Decisions.Silverlight.UI.Controls.Timber;
using Decisions.Silverlight.UI.Core;
using TorveNor.Design.Properties;

namespace Decisions.Silverlight.UI.Controls.PropertyGrid
{
    /// <summary>The property grid with each top-level category on a tab of its own.</summary>
    public class PropertyGridTabControl : TabControl, IObjectEditor
    {
        public void Initialize(ISilverContext context, IContextProvider provider, EditorInformation information)
        {
            Items.Clear();
            foreach (var node in provider.GetRootNodes() ?? new ContextNode[0])
                Items.Add(new TabItem { Header = node.Name, Content = PropertyGridPages.Page(provider, node) });
            if (Items.Count > 0) SelectedIndex = 0;
        }
    }

    static class PropertyGridPages
    {
        /// <summary>A tree of one top-level node: a category with its rows, or a single property row.</summary>
        internal static SilverTree Page(IContextProvider provider, ContextNode node)
        {
            var path = new[] { node.Name };
            var tree = new SilverTree();
            tree.RootModelNode = node is ContextCategoryNode
                ? new CategoryNode(provider, path, (ContextCategoryNode)node)
                : new PropertyNode(provider, path, (ContextPropertyNode)node);
            tree.ExpandAll();
            return tree;
        }
    }
}
