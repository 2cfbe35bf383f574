/*
 * Displays an array of validation issues in the user interface.
 */
using TorveNor;

namespace Decisions.Silverlight.UI.Core.FormDesignerModel
{
    public interface IRuntimeValidationUIProvider
    {
        void ShowValidation(ValidationIssue[] issues);
    }
}
