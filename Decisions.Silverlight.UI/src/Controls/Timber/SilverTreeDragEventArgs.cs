using System;

namespace Decisions.Silverlight.UI.Controls.Timber
{
    /// <summary>A node dragged onto another node of a tree.</summary>
    public class SilverTreeDragEventArgs : EventArgs
    {
        public SilverTreeDragEventArgs(SilverNode source, SilverNode target)
        {
            Source = source;
            Target = target;
        }

        public SilverNode Source { get; private set; }
        public SilverNode Target { get; private set; }
    }
}
