/*
 * Static helpers that build an OK-only message dialog with an information, warning or error icon,
 * show it at once and return it so the caller can still attach a ClosedEvent handler.
 */
namespace Decisions.Silverlight.UI.Dialogs
{
    /// <summary>The plain OK message dialogs: information, warning and error.</summary>
    public class MessageDialog : MessageDialogBase
    {
        public MessageDialog(string title, string message, MessageDialogButton buttons, MessageDialogIcon icon)
            : base(title, message, buttons, icon)
        {
        }

        public static MessageDialog Show(string title, string message) => Open(title, message, MessageDialogIcon.Information);

        public static MessageDialog Warn(string message) => Open("Warning", message, MessageDialogIcon.Warning);

        public static MessageDialog Error(string title, string message) => Open(title, message, MessageDialogIcon.Error);

        /// <summary>
        /// Show runs before the dialog is returned, so a ClosedEvent set on the result still fires
        /// when a button later closes it.
        /// </summary>
        static MessageDialog Open(string title, string message, MessageDialogIcon icon)
        {
            var dialog = new MessageDialog(title, message, MessageDialogButton.OK, icon);
            dialog.Show();
            return dialog;
        }
    }
}
