/*
 * Message dialog buttons as bit flags, so sets can combine; for example OK | Cancel is 1 | 8,
 * which is 9.
 */
using System;

namespace Decisions.Silverlight.UI.Dialogs
{
    [Flags]
    public enum MessageDialogButton
    {
        OK = 1,
        Yes = 2,
        No = 4,
        Cancel = 8, 
        Retry = 16, 
        Abort = 32
    }

    public delegate void MessageDialogClosedEvent(MessageDialogBase sender, MessageDialogEventArgs args);

    public enum MessageDialogIcon
    {
        None,
        Information,
        Question,
        Warning,
        Error
    }
}
