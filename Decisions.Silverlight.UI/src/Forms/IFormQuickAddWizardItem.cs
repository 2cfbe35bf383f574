/*
 * Quick-add item that provides a mini wizard step for a given context.
 */
using Decisions.Silverlight.UI.Controls.MiniWizard;

namespace Decisions.Silverlight.UI.Forms
{
    public interface IFormQuickAddWizardItem : IFormQuickAddItem
    {
        IMiniWizardStep GetStep(FormQuickAddContext context);
    }
}
