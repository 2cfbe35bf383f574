/*
 * Contract for the flow designer's step toolbox. Browsing starts from the root categories.
 * Subcategories and step lists are then asked for with an array of category nodes, and CreateStep
 * takes the same kind of node array with a step id. Searching, data-specific lists and favorites
 * are looked up by flow and folder id.
 */
using TorveNor.Design.Flow.Mapping;

namespace TorveNor.Design.Flow
{
    /// <summary>Fills the flow designer's toolbox (categories, then steps) and creates the chosen step.</summary>
    public interface IFlowEntityFactory
    {
        string[] GetRootCategories(string flowId, string folderId);
        string[] GetSubCategories(string[] nodes, string flowId, string folderId);
        FlowStepToolboxInformation[] GetStepsInformation(string[] nodes, string flowId, string folderId);
        IFlowEntity CreateStep(string[] nodes, string stepId);
        FlowStepToolboxInformation[] SearchSteps(string flowId, string folderId, string searchString, int maxRecords);
        FlowStepToolboxInformation[] GetStepsInformationForDataDescription(DataDescription dataDescription, string flowId, string folderId);
        FlowStepToolboxInformation[] GetFavoriteSteps(string flowId, string folderId);
    }
}
