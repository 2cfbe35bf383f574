/*
 * Toolbar display options for the rich text control: full, simple or none.
 */
namespace Decisions.Silverlight.UI.Controls.RichText
{
    public enum ToolbarDisplayMode
    {
        Full,
        Simple,
        None
    }
}
