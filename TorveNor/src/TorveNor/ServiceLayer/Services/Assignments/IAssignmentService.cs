using System.ServiceModel;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Assignments
{
    /// <summary>The assignments of running flows' forms and the actions that open them.</summary>
    [ServiceContract]
    public interface IAssignmentService
    {
        [OperationContract]
        BaseActionType[] GetPrimaryAssignmentActions(AbstractUserContext userContext, string assignmentId);

        [OperationContract]
        BaseActionType GetAssignmentAction(AbstractUserContext userContext, string assignmentId, string actionName);
        [OperationContract] Assignment[] GetMyStartupAssignments(AbstractUserContext userContext);
        [OperationContract] bool IsAccountEffectivelyAssignedTo(AbstractUserContext userContext, string accountId, string assignmentId);
    }
}
