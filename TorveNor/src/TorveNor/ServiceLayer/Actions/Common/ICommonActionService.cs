using System.ServiceModel;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Actions.Common
{
    [ServiceContract]
    public interface ICommonActionService
    {
        [OperationContract] ActionHeader[] GetGlobalActionHeaders(AbstractUserContext userContext, EntityActionType[] actionTypes);
        [OperationContract] void ProcessMultiConfirmAction(AbstractUserContext userContext, EntityAction[] entities);
        [OperationContract] void ProcessMultiApproveAction(AbstractUserContext userContext, EntityAction[] entities, string notes);
        [OperationContract] void ProcessMultiRejectAction(AbstractUserContext userContext, EntityAction[] entities, string notes);
        [OperationContract] void ProcessMultiConfirmGoToFolderAction(AbstractUserContext userContext, EntityAction[] entities);
        [OperationContract] void DeleteMultiEntityAction(AbstractUserContext userContext, EntityAction[] entities);
        [OperationContract] void ProcessMultiIntAction(AbstractUserContext userContext, EntityAction[] entities, int answer);
        [OperationContract] TorveNor.Design.Flow.Service.Execution.FlowExecutionStateInstruction ProcessRunFlowFromInstructionAction(AbstractUserContext userContext, string actionUniqueName, string entityId);
    }
}
