using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Actions.Common
{
    public class CommonActionServiceClient : ServiceClient<ICommonActionService>
    {
        public ActionHeader[] GetGlobalActionHeaders(AbstractUserContext userContext, EntityActionType[] actionTypes) { return Call(s => s.GetGlobalActionHeaders(userContext, actionTypes)); }
        public void ProcessMultiConfirmAction(AbstractUserContext userContext, EntityAction[] entities) { Call(s => s.ProcessMultiConfirmAction(userContext, entities)); }
        public void ProcessMultiApproveAction(AbstractUserContext userContext, EntityAction[] entities, string notes) { Call(s => s.ProcessMultiApproveAction(userContext, entities, notes)); }
        public void ProcessMultiRejectAction(AbstractUserContext userContext, EntityAction[] entities, string notes) { Call(s => s.ProcessMultiRejectAction(userContext, entities, notes)); }
        public void ProcessMultiConfirmGoToFolderAction(AbstractUserContext userContext, EntityAction[] entities) { Call(s => s.ProcessMultiConfirmGoToFolderAction(userContext, entities)); }
        public void DeleteMultiEntityAction(AbstractUserContext userContext, EntityAction[] entities) { Call(s => s.DeleteMultiEntityAction(userContext, entities)); }
        public void ProcessMultiIntAction(AbstractUserContext userContext, EntityAction[] entities, int answer) { Call(s => s.ProcessMultiIntAction(userContext, entities, answer)); }
        public TorveNor.Design.Flow.Service.Execution.FlowExecutionStateInstruction ProcessRunFlowFromInstructionAction(AbstractUserContext userContext, string actionUniqueName, string entityId) { return Call(s => s.ProcessRunFlowFromInstructionAction(userContext, actionUniqueName, entityId)); }
    }
}
