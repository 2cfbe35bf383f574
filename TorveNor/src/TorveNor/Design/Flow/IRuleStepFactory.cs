using TorveNor.Design.Flow.Mapping;

namespace TorveNor.Design.Flow
{
    /// <summary>Fills the rule designer's toolbox for the rule's anchor data and creates the chosen rule step.</summary>
    public interface IRuleStepFactory
    {
        string[] GetRootCategories(string flowId, DataDescription anchorData, string folderId);
        string[] GetSubCategories(string[] nodes, string flowId, DataDescription anchorData, string folderId);
        FlowStepToolboxInformation[] GetStepsInformation(string[] nodes, string flowId, DataDescription anchorData, string folderId);
        IRuleStep CreateStep(string[] nodes, DataDescription anchorData, string stepId);
        FlowStepToolboxInformation[] SearchSteps(string flowId, string folderId, string searchString, int maxRecords);
    }
}
