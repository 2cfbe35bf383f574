/*
 * Supplies the runtime validation issues, as an array of ValidationIssue.
 */
using TorveNor;

namespace Decisions.Silverlight.UI.Core.FormDesignerModel
{
    public interface IRuntimeValidationProvider
    {
        ValidationIssue[] GetRuntimeValidationIssues();
    }
}
