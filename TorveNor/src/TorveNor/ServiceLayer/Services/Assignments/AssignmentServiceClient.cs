using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Assignments
{
    public class AssignmentServiceClient : ServiceClient<IAssignmentService>
    {
        public BaseActionType[] GetPrimaryAssignmentActions(AbstractUserContext userContext, string assignmentId) { return Call(s => s.GetPrimaryAssignmentActions(userContext, assignmentId)); }
        public BaseActionType GetAssignmentAction(AbstractUserContext userContext, string assignmentId, string actionName) { return Call(s => s.GetAssignmentAction(userContext, assignmentId, actionName)); }
        public Assignment[] GetMyStartupAssignments(AbstractUserContext userContext) { return Call(s => s.GetMyStartupAssignments(userContext)); }
        public bool IsAccountEffectivelyAssignedTo(AbstractUserContext userContext, string accountId, string assignmentId) { return Call(s => s.IsAccountEffectivelyAssignedTo(userContext, accountId, assignmentId)); }
    }
}
