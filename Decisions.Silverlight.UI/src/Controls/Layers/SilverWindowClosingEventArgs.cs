using System;

namespace Decisions.Silverlight.UI.Controls.Layers
{
    /// <summary>A window about to close; a handler may cancel it when CanCancel is set.</summary>
    public class SilverWindowClosingEventArgs : EventArgs
    {
        public SilverWindowClosingEventArgs(bool canCancel)
        {
            CanCancel = canCancel;
        }

        public bool CanCancel { get; private set; }

        public bool Canceled { get; set; }
    }
}
