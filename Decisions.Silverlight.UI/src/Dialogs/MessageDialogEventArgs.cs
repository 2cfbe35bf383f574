using System;

namespace Decisions.Silverlight.UI.Dialogs
{
    /// <summary>The button that closed a message dialog.</summary>
    public class MessageDialogEventArgs : EventArgs
    {
        public MessageDialogEventArgs(MessageDialogButton result)
        {
            Result = result;
        }

        public MessageDialogButton Result { get; private set; }
    }
}
