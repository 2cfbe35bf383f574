using System.ServiceModel;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Assignments
{
    [ServiceContract]
    public interface IAssignmentService
    {
        [OperationContract] Assignment[] GetMyStartupAssignments(AbstractUserContext userContext);
        [OperationContract] bool IsAccountEffectivelyAssignedTo(AbstractUserContext userContext, string accountId, string assignmentId);
        [OperationContract] BaseActionType GetAssignmentAction(AbstractUserContext userContext, string assignmentId, string actionName);
        [OperationContract] BaseActionType[] GetPrimaryAssignmentActions(AbstractUserContext userContext, string assignmentId);
    }
}
