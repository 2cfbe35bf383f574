using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Flow.Service
{
    public class FlowEditServiceClient : ServiceClient<IFlowEditService>
    {
        public ExternalFormStepInfo GetExternalFormStepInfoForFlowInSession(AbstractUserContext userContext, string flowSessionId, string stepId) { return Call(s => s.GetExternalFormStepInfoForFlowInSession(userContext, flowSessionId, stepId)); }
        public ExternalFormStepInfo GetExternalFormStepInfoForFlow(AbstractUserContext userContext, string flowId, string stepId) { return Call(s => s.GetExternalFormStepInfoForFlow(userContext, flowId, stepId)); }
    }
}
