/*
 * Delegate for a closed event raised by a tag message dialog.
 */
namespace Decisions.Silverlight.UI.Dialogs
{
    public delegate void TagMessageDialogClosedEvent(TagMessageDialogBase sender, MessageDialogEventArgs args);
}
