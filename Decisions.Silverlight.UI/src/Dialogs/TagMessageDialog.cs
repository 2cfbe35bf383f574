namespace Decisions.Silverlight.UI.Dialogs
{
    /// <summary>A message dialog that carries a caller's object (Tag) back to its close handler.</summary>
    public class TagMessageDialogBase : MessageDialogBase
    {
        public TagMessageDialogBase(string title, string message, MessageDialogButton buttons, MessageDialogIcon icon, object tag)
            : base(title, message, buttons, icon)
        {
            Tag = tag;
        }
    }
}
