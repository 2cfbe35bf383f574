using System;
using System.Linq;
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Assignments
{
    /// <summary>
    /// The assignments, kept through the ORM (table assignment). Assignments carry no actions in this build
    /// (the flows that make assignments and their actions are not in it yet).
    /// </summary>
    [AutoRegisterService("AssignmentService", typeof(IAssignmentService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class AssignmentService : IAssignmentService
    {
        public static readonly AssignmentService Instance = new AssignmentService();

        private readonly ORM<Assignment> orm = new ORM<Assignment>();

        [RegisterUser]
        public Assignment[] GetMyStartupAssignments(AbstractUserContext userContext)
        {
            string accountId = AccountService.Instance.GetCurrentAccountID(userContext);
            return orm.Fetch(new WhereCondition[] {
                new FieldWhereCondition("assigned_account_id", QueryMatchType.Equals, accountId),
                new FieldWhereCondition("show_at_startup", QueryMatchType.Equals, true) }, false, true);
        }

        public bool IsAccountEffectivelyAssignedTo(AbstractUserContext userContext, string accountId, string assignmentId)
        {
            Assignment assignment = orm.Fetch(assignmentId);
            return assignment != null && assignment.AssignedAccountId == accountId;
        }

        private Assignment GetMyAssignment(AbstractUserContext userContext, string assignmentId)
        {
            string accountId = AccountService.Instance.GetCurrentAccountID(userContext);
            Assignment assignment = orm.Fetch(assignmentId);
            if (assignment == null) throw new Exception("no assignment " + assignmentId);
            if (assignment.AssignedAccountId != accountId) throw new AssignmentNotAssignedToUserException(string.Format("assignment {0} is not assigned to {1}", assignmentId, accountId));
            return assignment;
        }

        [RegisterUser]
        public BaseActionType GetAssignmentAction(AbstractUserContext userContext, string assignmentId, string actionName)
        {
            return GetPrimaryAssignmentActions(userContext, assignmentId).FirstOrDefault(a => a.Name == actionName);
        }

        [RegisterUser]
        public BaseActionType[] GetPrimaryAssignmentActions(AbstractUserContext userContext, string assignmentId)
        {
            GetMyAssignment(userContext, assignmentId);
            return new BaseActionType[0];
        }
    }
}
