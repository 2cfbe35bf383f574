/*
 * Supplies a validation error message for a given data description.
 */
using TorveNor.Design.Flow.Mapping;

namespace Decisions.Silverlight.UI.Core.FormDesignerModel
{
    public interface IDataMissingErrorMessageProvider
    {
        string GetDataValidationErrorMessage(DataDescription dataDescription);
    }
}
