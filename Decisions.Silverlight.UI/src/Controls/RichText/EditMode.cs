/*
 * Editing modes for rich text: HTML markup or plain text.
 */
namespace Decisions.Silverlight.UI.Controls.RichText
{
    public enum EditMode
    {
        Html,
        Text
    }
}
