/*
 * Client proxy for IFlowEditService: each method passes its arguments unchanged to the operation
 * of the same name through the inherited Call and returns the result, adding no checks of its own.
 */
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Flow.Service
{
    public class FlowEditServiceClient : ServiceClient<IFlowEditService>
    {
        public ExternalFormStepInfo GetExternalFormStepInfoForFlowInSession(AbstractUserContext userContext, string flowSessionId, string stepId) { return Call(s => s.GetExternalFormStepInfoForFlowInSession(userContext, flowSessionId, stepId)); }
        public StepInfo[] GetAllExternalFormStepInfoForFlow(AbstractUserContext userContext, string flowId) { return Call(s => s.GetAllExternalFormStepInfoForFlow(userContext, flowId)); }
        public ExternalFormStepInfo GetExternalFormStepInfoForFlow(AbstractUserContext userContext, string flowId, string stepId) { return Call(s => s.GetExternalFormStepInfoForFlow(userContext, flowId, stepId)); }
    }
}
