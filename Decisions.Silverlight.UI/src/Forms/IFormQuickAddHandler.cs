/*
 * Exposes the root item of a form's quick-add item tree.
 */
namespace Decisions.Silverlight.UI.Forms
{
    public interface IFormQuickAddHandler
    {
        IFormQuickAddItem RootQuickAddItem { get; }
    }
}
