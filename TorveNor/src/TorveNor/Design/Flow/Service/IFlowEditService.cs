/*
 * WCF contract for reading a flow's form steps from outside the flow, by stored flow id or by
 * editing session id; the session variant gives info without a flow id.
 */
using System.ServiceModel;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Design.Flow.Service
{
    [ServiceContract]
    public interface IFlowEditService
    {
        [OperationContract] ExternalFormStepInfo GetExternalFormStepInfoForFlowInSession(AbstractUserContext userContext, string flowSessionId, string stepId);
        [OperationContract] ExternalFormStepInfo GetExternalFormStepInfoForFlow(AbstractUserContext userContext, string flowId, string stepId);
        [OperationContract] StepInfo[] GetAllExternalFormStepInfoForFlow(AbstractUserContext userContext, string flowId);
    }
}
