using Decisions.Silverlight.UI.Contexts;
using Decisions.Silverlight.UI.Controls.PropertyGrid.Model;
using Decisions.Silverlight.UI.Controls.Timber;
using Decisions.Silverlight.UI.Core;
using Decisions.Silverlight.UI.Themes;
using System.Windows;
using System.Windows.Controls;
using TorveNor.Design.Properties;

namespace Decisions.Silverlight.UI.Controls.PropertyGrid
{
    /// <summary>
    /// The property grid as a tree: categories and property rows of the context under one root node, styled by the
    /// given style key. With HideTopLevelGroup the root's categories open at once.
    /// </summary>
    public class PropertyGridTree : ContentControl, IObjectEditor
    {
        readonly SilverTree tree = new SilverTree();

        public PropertyGridTree(string styleKey)
        {
            if (!string.IsNullOrEmpty(styleKey))
                ThemeManager.SetStyleKey(tree, styleKey);
            Content = tree;
        }

        public PropertyGridTree(Style style)
            : this((string)null)
        {
            if (style != null)
                tree.Style = style;
        }

        public bool HideTopLevelGroup { get; set; }

        public bool IsEmbedded { get; set; }

        public void Initialize(ISilverContext context, IContextProvider provider, EditorInformation information)
        {
            var model = new PropertyGridModel(provider) { IsEmbedded = IsEmbedded };
            tree.RootModelNode = model;
            var root = tree.FindNode(n => n == model);
            if (root != null)
            {
                root.IsExpanded = true;
                if (HideTopLevelGroup)
                    foreach (var node in root.Nodes)
                        node.IsExpanded = true;
            }
        }
    }
}
