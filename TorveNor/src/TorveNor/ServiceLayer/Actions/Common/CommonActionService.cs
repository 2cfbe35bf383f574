using System;
using System.Linq;
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities;

namespace TorveNor.ServiceLayer.Actions.Common
{
    /// <summary>The actions offered everywhere in the portal, kept through the ORM (table global_action).</summary>
    [AutoRegisterService("CommonActionService", typeof(ICommonActionService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class CommonActionService : ICommonActionService
    {
        public static readonly CommonActionService Instance = new CommonActionService();

        /// <summary>The global actions of the given kinds (EntityActionType.All: every kind).</summary>
        [RegisterUser]
        public ActionHeader[] GetGlobalActionHeaders(AbstractUserContext userContext, EntityActionType[] actionTypes)
        {
            AccountService.Instance.CheckUserContext(userContext);
            bool all = actionTypes == null || actionTypes.Contains(EntityActionType.All);
            return new ORM<GlobalAction>().Fetch(false, true).Where(a => all || actionTypes.Contains(a.ActionType)).OrderBy(a => a.Category).ThenBy(a => a.Name)
                .Select(a => new ActionHeader() { ActionUniqueName = a.ActionUniqueName, Name = a.Name, Category = a.Category }).ToArray();
        }

        /// <summary>
        /// Runs, on each entity, the action it offers under the given unique name, through the action's server handler,
        /// with the user's answer; an action the entity does not offer (or without a server handler) fails.
        /// </summary>
        private void RunOnEntities(AbstractUserContext userContext, EntityAction[] entities, object answer)
        {
            AccountService.Instance.CheckUserContext(userContext);
            foreach (EntityAction entity in entities ?? new EntityAction[0])
            {
                BaseActionType action = FolderService.Instance.GetActionByUniqueName(userContext, entity.ActionUniqueName);
                if (action == null || action.ServerActionHandler == null)
                    throw new InvalidOperationException(string.Format("Action {0} cannot run on the server", entity.ActionUniqueName));
                TypeUtilities.InstantiateFromString<IServerActionHandler>(action.ServerActionHandler.ClassName).Run(userContext, action, entity, answer);
            }
        }

        [RegisterUser]
        public void ProcessMultiConfirmAction(AbstractUserContext userContext, EntityAction[] entities) { RunOnEntities(userContext, entities, null); }

        [RegisterUser]
        public void ProcessMultiApproveAction(AbstractUserContext userContext, EntityAction[] entities, string notes) { RunOnEntities(userContext, entities, notes); }

        [RegisterUser]
        public void ProcessMultiRejectAction(AbstractUserContext userContext, EntityAction[] entities, string notes) { RunOnEntities(userContext, entities, notes); }

        [RegisterUser]
        public void ProcessMultiConfirmGoToFolderAction(AbstractUserContext userContext, EntityAction[] entities) { RunOnEntities(userContext, entities, null); }

        [RegisterUser]
        public void ProcessMultiIntAction(AbstractUserContext userContext, EntityAction[] entities, int answer) { RunOnEntities(userContext, entities, answer); }

        /// <summary>Deletes each entity from its type's table, and its header row.</summary>
        [RegisterUser]
        public void DeleteMultiEntityAction(AbstractUserContext userContext, EntityAction[] entities)
        {
            AccountService.Instance.CheckUserContext(userContext);
            foreach (EntityAction entity in entities ?? new EntityAction[0])
            {
                new DynamicORM().Delete(TypeUtilities.FindTypeByFullName(entity.EntityTypeName), entity.EntityId);
                new DynamicORM().Delete(typeof(EntityHeaderData), entity.EntityId);
            }
        }

        /// <summary>
        /// The flow an action's instruction names goes on where it stands: the entity's action of that unique name (an
        /// assignment's form action among them) must carry a flow instruction.
        /// </summary>
        [RegisterUser]
        public TorveNor.Design.Flow.Service.Execution.FlowExecutionStateInstruction ProcessRunFlowFromInstructionAction(AbstractUserContext userContext, string actionUniqueName, string entityId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            BaseActionType action = FolderService.Instance.GetActionByUniqueName(userContext, actionUniqueName)
                ?? TorveNor.ServiceLayer.Services.Assignments.AssignmentService.Instance.GetPrimaryAssignmentActions(userContext, entityId).FirstOrDefault(a => a.ActionUniqueName == actionUniqueName);
            TorveNor.Design.Flow.Service.Execution.RunFlowWithFormAction flowAction = action as TorveNor.Design.Flow.Service.Execution.RunFlowWithFormAction;
            if (flowAction == null || flowAction.Intruction == null)
                throw new InvalidOperationException(string.Format("Action {0} runs no flow", actionUniqueName));
            return TorveNor.Design.Flow.Service.Execution.FlowEngine.GetCurrentInstruction(flowAction.Intruction.FlowTrackingId);
        }
    }
}
