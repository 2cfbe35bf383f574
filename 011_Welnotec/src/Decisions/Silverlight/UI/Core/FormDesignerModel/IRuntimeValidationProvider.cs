/*
 * Contract for components that report their runtime validation problems as an array of
 * ValidationIssue values.
 */
using TorveNor;
using TorveNor.Design.Flow;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Flow.Runtime;

namespace Decisions.Silverlight.UI.Core.FormDesignerModel
{
    public interface IRuntimeValidationProvider
    {
        ValidationIssue[] GetRuntimeValidationIssues();
    }
}
