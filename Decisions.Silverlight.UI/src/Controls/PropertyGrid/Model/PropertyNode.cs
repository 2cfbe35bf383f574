/*
 * Holds one property row of a property grid: the context node it shows, its path and the editor
 * host attached through SetEditor. Update swaps in a new node, resets the label and points any
 * attached host at the new node; NodeRemoved disposes that host.
 */
using Decisions.Silverlight.UI.Tree;
using TorveNor.Design.Properties;

namespace Decisions.Silverlight.UI.Controls.PropertyGrid.Model
{
    /// <summary>A property row of a property grid: a leaf node whose EditorHost edits the property at its path.</summary>
    public sealed class PropertyNode : SilverNodeModelBase<ISilverTreeModel>, IContextNode, IEditorHostNode
    {
        readonly string[] path;
        EditorHost host;

        public PropertyNode(IContextProvider provider, string[] path, ContextPropertyNode node)
            : base(null)
        {
            ContextProvider = provider;
            this.path = path;
            // No host is set yet, so this Update only stores the node and label.
            Update(node);
        }

        public ContextPropertyNode ContextNode { get; private set; }

        ContextNode IContextNode.ContextNode => ContextNode;

        public string Name => ContextNode.Name;

        public IContextProvider ContextProvider { get; private set; }

        public PropertyNodeInformation NodeInformation => new PropertyNodeInformation(path, ContextNode);

        public void SetEditor(EditorHost host)
        {
            this.host = host;
        }

        public void NodeRemoved()
        {
            // Clearing the field makes a second call do nothing.
            if (host != null) host.Dispose();
            host = null;
        }

        public int CompareTo(ContextNode other)
        {
            // A null on either side sorts this node first.
            if (other == null || ContextNode == null)
                return -1;
            int result = ContextNode.Index.CompareTo(other.Index);
            // Rows with the same Index fall back to Name order; for example, "Age" comes before
            // "Name".
            return result != 0 ? result : (ContextNode.Name ?? string.Empty).CompareTo(other.Name);
        }

        public void Update(ContextNode node)
        {
            // The cast throws if the node is not a ContextPropertyNode.
            ContextNode = (ContextPropertyNode)node;
            Label = ContextNode.DisplayLabel ?? ContextNode.Name;
            if (host != null) host.SetEditor(ContextProvider, NodeInformation);
        }
    }
}
