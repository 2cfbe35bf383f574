/*
 * Quick-add item that is run through Execute with a FormQuickAddContext.
 */
namespace Decisions.Silverlight.UI.Forms
{
    public interface IFormQuickAddActionItem : IFormQuickAddItem
    {
        void Execute(FormQuickAddContext context);
    }
}
