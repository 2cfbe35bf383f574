/*
 * Client proxy for the form service that also implements IFormService itself, so it can stand
 * wherever the contract is expected. Every method forwards its arguments unchanged to the same
 * operation through the base class's Call.
 */
using TorveNor.Design.Flow.Service.Execution;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Form
{
    public class FormServiceClient : ServiceClient<IFormService>, IFormService
    {
        public DataPair[] GetFormData(AbstractUserContext userContext, string flowTrackingId, string stepTrackingId) { return Call(s => s.GetFormData(userContext, flowTrackingId, stepTrackingId)); }
        public FlowExecutionStateInstruction ProcessForm(AbstractUserContext userContext, string flowTrackingId, string stepTrackingId, string outcomePath, DataPair[] data) { return Call(s => s.ProcessForm(userContext, flowTrackingId, stepTrackingId, outcomePath, data)); }
        public FlowExecutionStateInstruction GetCurrentInstructions(AbstractUserContext userContext, string flowTrackingId) { return Call(s => s.GetCurrentInstructions(userContext, flowTrackingId)); }
        /// <summary>
        /// The void operation goes through a Call overload that takes a lambda with no result.
        /// </summary>
        public void LockAssignedForm(AbstractUserContext userContext, string formForAssignmentId) { Call(s => s.LockAssignedForm(userContext, formForAssignmentId)); }
        /// <summary>
        /// The two rule-running calls differ in what comes back: DataPair results here, a bool in
        /// RunRuleOrFlow.
        /// </summary>
        public DataPair[] RunComplexRuleOrFlow(AbstractUserContext userContext, string flowTrackingId, string flowId, DataPair[] data) { return Call(s => s.RunComplexRuleOrFlow(userContext, flowTrackingId, flowId, data)); }
        public bool RunRuleOrFlow(AbstractUserContext userContext, string flowTrackingId, string ruleId, DataPair[] data) { return Call(s => s.RunRuleOrFlow(userContext, flowTrackingId, ruleId, data)); }
    }
}
