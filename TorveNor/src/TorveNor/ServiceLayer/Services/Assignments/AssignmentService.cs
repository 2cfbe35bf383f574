using System;
using System.Linq;
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.Design.Flow.CoreSteps.Form;
using TorveNor.Design.Flow.Service.Execution;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Assignments
{
    /// <summary>
    /// Gives a flow's form step to the accounts it is assigned to, opens it for them (one at a time: the first
    /// to open it locks it) and closes it when the form is submitted. Kept through the ORM (table assignment).
    /// </summary>
    [AutoRegisterService("AssignmentService", typeof(IAssignmentService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class AssignmentService : IAssignmentService
    {
        public static readonly AssignmentService Instance = new AssignmentService();

        private readonly ORM<Assignment> assignments = new ORM<Assignment>();

        /// <summary>The form step the flow waits at becomes an assignment of the accounts it names.</summary>
        public void Assign(string flowTrackingId, string stepTrackingId, FormStep form)
        {
            assignments.Store(new Assignment { EntityName = form.FormId, AllAssignments = form.AssignedTo, State = Assignment.ASSIGNED, FlowTrackingId = flowTrackingId, StepTrackingId = stepTrackingId, FormId = form.FormId });
        }

        /// <summary>The assignments of the submitted form step are done.</summary>
        public void Complete(string stepTrackingId)
        {
            foreach (Assignment assignment in assignments.Fetch(new WhereCondition[] { new FieldWhereCondition("step_tracking_id", QueryMatchType.Equals, stepTrackingId) }, false, true))
            {
                assignment.State = Assignment.COMPLETED;
                assignments.Store(assignment);
            }
        }

        /// <summary>The assignment, when it is given to the user's account (its email address); else AssignmentNotAssignedToUserException.</summary>
        private Assignment GetAssignment(AbstractUserContext userContext, string assignmentId, out string account)
        {
            Assignment assignment = assignments.Fetch(assignmentId);
            if (assignment == null)
                throw new Exception(string.Format("Assignment '{0}' was not found", assignmentId));
            account = AccountService.Instance.GetCurrentAccount(userContext).EmailAddress;
            string email = account;
            if (!(assignment.AllAssignments ?? "").Split(',').Any(a => string.Equals(a.Trim(), email, StringComparison.OrdinalIgnoreCase)))
                throw new AssignmentNotAssignedToUserException(assignmentId, account);
            return assignment;
        }

        /// <summary>The user takes the assignment: it is locked to the user's account, unless another account holds it.</summary>
        public void Lock(AbstractUserContext userContext, string assignmentId)
        {
            string account;
            Assignment assignment = GetAssignment(userContext, assignmentId, out account);
            if (!string.IsNullOrEmpty(assignment.LockedBy) && assignment.LockedBy != account)
                throw new InvalidOperationException(string.Format("Assignment '{0}' is taken by '{1}'", assignmentId, assignment.LockedBy));
            assignment.LockedBy = account;
            assignments.Store(assignment);
        }

        /// <summary>An open assignment's action is its form; a completed one has none.</summary>
        public BaseActionType[] GetPrimaryAssignmentActions(AbstractUserContext userContext, string assignmentId)
        {
            string account;
            Assignment assignment = GetAssignment(userContext, assignmentId, out account);
            if (assignment.State != Assignment.ASSIGNED)
                return new BaseActionType[0];
            return new BaseActionType[] { new RunFlowWithFormAction
            {
                Name = assignment.EntityName,
                ActionUniqueName = "E|!~|" + assignment.AssignmentId + "|!~|" + typeof(Assignment).FullName + "|!~|" + assignment.EntityName + "|!~|",
                Intruction = new RunFlowWithFormInstruction { FlowTrackingId = assignment.FlowTrackingId, StepTrackingId = assignment.StepTrackingId, FormID = assignment.FormId, FormForAssignmentId = assignment.AssignmentId }
            } };
        }

        public BaseActionType GetAssignmentAction(AbstractUserContext userContext, string assignmentId, string actionName)
        {
            return GetPrimaryAssignmentActions(userContext, assignmentId).FirstOrDefault(a => a.Name == actionName);
        }

        [RegisterUser]
        public Assignment[] GetMyStartupAssignments(AbstractUserContext userContext)
        {
            string accountId = AccountService.Instance.GetCurrentAccountID(userContext);
            return assignments.Fetch(new WhereCondition[] {
                new FieldWhereCondition("assigned_account_id", QueryMatchType.Equals, accountId),
                new FieldWhereCondition("show_at_startup", QueryMatchType.Equals, true) }, false, true);
        }

        public bool IsAccountEffectivelyAssignedTo(AbstractUserContext userContext, string accountId, string assignmentId)
        {
            Assignment assignment = assignments.Fetch(assignmentId);
            return assignment != null && assignment.AssignedAccountId == accountId;
        }
    }
}
