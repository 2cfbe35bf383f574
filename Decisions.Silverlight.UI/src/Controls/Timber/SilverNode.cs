using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Decisions.Silverlight.UI.Themes;
using Decisions.Silverlight.UI.Tree;

namespace Decisions.Silverlight.UI.Controls.Timber
{
    /// <summary>
    /// One node of a SilverTree, showing an ISilverNodeModel. Its children are read from the model's Children when it
    /// is first expanded (after initializing an async model), and follow a dynamic model's added and removed nodes.
    /// </summary>
    public class SilverNode : TreeViewItem
    {
        bool childrenLoaded;

        internal SilverNode(SilverTree tree, SilverNode parentNode, ISilverNodeModel model)
        {
            Tree = tree;
            ParentNode = parentNode;
            NodeData = model;
            Header = model.Label;
            if (model.Style != null) Style = model.Style;
            else if (!string.IsNullOrEmpty(model.StyleThemeKey)) ThemeManager.SetStyleKey(this, model.StyleThemeKey);
            // A placeholder makes the expander show until the children are read.
            if (model.Children != null) Items.Add(new TreeViewItem());
            AddHandler(ExpandedEvent, new RoutedEventHandler((s, e) => { if (e.OriginalSource == this) LoadChildren(); }));
            var dynamicModel = model.Children as ISilverTreeDynamicModel;
            if (dynamicModel != null)
            {
                dynamicModel.NodeAdded += (sender, args) => { if (childrenLoaded) Items.Insert(args.Index, new SilverNode(Tree, this, args.Node)); };
                dynamicModel.NodeRemoved += (sender, args) => { if (childrenLoaded) Items.Remove(Nodes.FirstOrDefault(n => n.NodeData == args.Node)); };
            }
            if (model is ISilverUINodeModel)
                ((ISilverUINodeModel)model).SetView(this);
            if (model is ISilverNodeExpandedModel && ((ISilverNodeExpandedModel)model).IsExpanded)
                IsExpanded = true;
        }

        public SilverTree Tree { get; private set; }

        public SilverNode ParentNode { get; private set; }

        public ISilverNodeModel NodeData { get; private set; }

        public bool Expanded
        {
            get { return IsExpanded; }
            set { IsExpanded = value; }
        }

        internal System.Collections.Generic.IEnumerable<SilverNode> Nodes => Items.OfType<SilverNode>();

        internal void LoadChildren()
        {
            if (childrenLoaded) return;
            var children = NodeData.Children;
            var asyncModel = children as ISilverTreeAsyncModel;
            if (asyncModel != null && !asyncModel.IsInitialized)
            {
                asyncModel.Initialized += (s, e) => Dispatcher.BeginInvoke(LoadChildren);
                asyncModel.Initialize();
                return;
            }
            childrenLoaded = true;
            Items.Clear();
            if (children != null && children.Nodes != null)
                foreach (var child in children.Nodes)
                {
                    child.ParentNode = NodeData;
                    Items.Add(new SilverNode(Tree, this, child));
                }
        }
    }
}
