using System;

namespace Decisions.Silverlight.UI.Tree
{
    /// <summary>A node added to or removed from a tree model, with its index among its siblings.</summary>
    public class SilverTreeModelEventArgs : EventArgs
    {
        public SilverTreeModelEventArgs(ISilverNodeModel node, int index)
        {
            Node = node;
            Index = index;
        }

        public ISilverNodeModel Node { get; private set; }
        public int Index { get; private set; }
    }
}
