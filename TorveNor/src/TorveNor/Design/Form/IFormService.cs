/*
 * Declares the form operations as a WCF service contract that holds no behavior of its own;
 * FormServiceClient is the proxy that calls them.
 */
using System.ServiceModel;
using TorveNor.Design.Flow.Service.Execution;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Form
{
    /// <summary>The forms of running flows: their data, their submission, and flows run as form rules.</summary>
    [ServiceContract]
    public interface IFormService
    {
        [OperationContract]
        DataPair[] GetFormData(AbstractUserContext userContext, string flowTrackingId, string stepTrackingId);

        /// <summary>
        /// ProcessForm and GetCurrentInstructions both answer with a FlowExecutionStateInstruction;
        /// ProcessForm also takes an outcome path and DataPair data.
        /// </summary>
        [OperationContract]
        FlowExecutionStateInstruction ProcessForm(AbstractUserContext userContext, string flowTrackingId, string stepTrackingId, string outcomePath, DataPair[] data);

        [OperationContract]
        FlowExecutionStateInstruction GetCurrentInstructions(AbstractUserContext userContext, string flowTrackingId);

        [OperationContract]
        void LockAssignedForm(AbstractUserContext userContext, string formForAssignmentId);

        /// <summary>
        /// RunRuleOrFlow answers with a bool, while RunComplexRuleOrFlow answers with DataPair
        /// results; both take a flow tracking id and DataPair data.
        /// </summary>
        [OperationContract]
        bool RunRuleOrFlow(AbstractUserContext userContext, string flowTrackingId, string ruleId, DataPair[] data);

        [OperationContract]
        DataPair[] RunComplexRuleOrFlow(AbstractUserContext userContext, string flowTrackingId, string flowId, DataPair[] data);
    }
}
