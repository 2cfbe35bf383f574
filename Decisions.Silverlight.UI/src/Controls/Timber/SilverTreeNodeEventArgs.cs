using System;
using Decisions.Silverlight.UI.Tree;

namespace Decisions.Silverlight.UI.Controls.Timber
{
    /// <summary>The tree node an event is about (none when the selection was cleared).</summary>
    public class SilverTreeNodeEventArgs : EventArgs
    {
        public SilverTreeNodeEventArgs()
        {
        }

        public SilverTreeNodeEventArgs(SilverNode node)
        {
            Node = node;
        }

        public SilverNode Node { get; private set; }

        public ISilverNodeModel NodeModel => Node == null ? null : Node.NodeData;
    }
}
