using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Decisions.Silverlight.UI.Tree;

namespace Decisions.Silverlight.UI.Controls.Timber
{
    /// <summary>A tree view over a node model: RootModelNode is shown as the top node with its children below.</summary>
    public class SilverTree : TreeView
    {
        ISilverNodeModel rootModelNode;

        public SilverTree()
        {
            SelectedItemChanged += (s, e) => { if (SelectedNodeChanged != null) SelectedNodeChanged(this, new SilverTreeNodeEventArgs(SelectedNode)); };
            PreviewMouseLeftButtonUp += (s, e) => { if (NodeClicked != null && SelectedNode != null) NodeClicked(this, new SilverTreeNodeEventArgs(SelectedNode)); };
            MouseDoubleClick += (s, e) => { if (DoubleClicked != null) DoubleClicked(this, EventArgs.Empty); };
        }

        public event SilverTreeNodeEventHandler SelectedNodeChanged;
        public event SilverTreeNodeEventHandler NodeClicked;
        public event EventHandler DoubleClicked;

        public string DefaultNodeStyleKey { get; set; }

        public string RootNodeStyleKey { get; set; }

        public ISilverNodeModel RootModelNode
        {
            get { return rootModelNode; }
            set
            {
                rootModelNode = value;
                Items.Clear();
                if (value != null)
                    Items.Add(new SilverNode(this, null, value));
            }
        }

        public SilverNode SelectedNode
        {
            get { return SelectedItem as SilverNode; }
            set
            {
                if (value != null) SelectNode(value);
                else if (SelectedNode != null) SelectedNode.IsSelected = false;
            }
        }

        public void SelectNode(SilverNode node)
        {
            for (var parent = node.ParentNode; parent != null; parent = parent.ParentNode)
                parent.IsExpanded = true;
            node.IsSelected = true;
        }

        public void ScrollNodeIntoView(SilverNode node)
        {
            if (node != null) node.BringIntoView();
        }

        /// <summary>The first node, loading children on the way, whose model matches.</summary>
        public SilverNode FindNode(Func<ISilverNodeModel, bool> match)
        {
            var todo = new Queue<SilverNode>(Items.OfType<SilverNode>());
            while (todo.Count > 0)
            {
                var node = todo.Dequeue();
                if (match(node.NodeData)) return node;
                node.LoadChildren();
                foreach (var child in node.Nodes) todo.Enqueue(child);
            }
            return null;
        }

        public void ExpandAll()
        {
            var todo = new Queue<SilverNode>(Items.OfType<SilverNode>());
            while (todo.Count > 0)
            {
                var node = todo.Dequeue();
                node.IsExpanded = true;
                node.LoadChildren();
                foreach (var child in node.Nodes) todo.Enqueue(child);
            }
        }
    }
}
