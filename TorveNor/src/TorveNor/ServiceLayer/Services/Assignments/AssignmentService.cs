using System;
using System.Linq;
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.Design.Flow.CoreSteps.Form;
using TorveNor.Design.Flow.Service.Execution;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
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

        /// <summary>
        /// The form step the flow waits at becomes an assignment of the accounts it names, made now by the user running the flow:
        /// filed in the folder the flow runs for (else the flow's own folder), named as the form (else as the flow).
        /// </summary>
        public void Assign(AbstractUserContext userContext, FlowTrackingState state, FormStep form)
        {
            ElementRegistration flow = new ORM<ElementRegistration>().Fetch(state.FlowId), formRegistration = new ORM<ElementRegistration>().Fetch(form.FormId);
            assignments.Store(new Assignment { EntityName = formRegistration?.EntityName ?? flow.EntityName, EntityFolderID = state.FolderId ?? flow.EntityFolderID,
                CreatedBy = AccountService.Instance.GetCurrentAccount(userContext).EmailAddress, CreatedOnDate = DateTime.Now,
                AllAssignments = form.AssignedTo, State = Assignment.ASSIGNED, FlowTrackingId = state.FlowTrackingId, StepTrackingId = state.StepTrackingId, FormId = form.FormId });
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
            if (!IsAssignedTo(assignment, account))
                throw new AssignmentNotAssignedToUserException(assignmentId, account);
            return assignment;
        }

        private static bool IsAssignedTo(Assignment assignment, string email)
        {
            return (assignment.AllAssignments ?? "").Split(',').Any(a => string.Equals(a.Trim(), email, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The open assignments of the user's account that open when the user enters the portal.</summary>
        [RegisterUser]
        public Assignment[] GetMyStartupAssignments(AbstractUserContext userContext)
        {
            string email = AccountService.Instance.GetCurrentAccount(userContext).EmailAddress;
            return assignments.Fetch(new WhereCondition[] {
                new FieldWhereCondition("state", QueryMatchType.Equals, Assignment.ASSIGNED),
                new FieldWhereCondition("show_at_startup", QueryMatchType.Equals, true) }, false, true)
                .Where(a => IsAssignedTo(a, email)).ToArray();
        }

        public bool IsAccountEffectivelyAssignedTo(AbstractUserContext userContext, string accountId, string assignmentId)
        {
            Assignment assignment = assignments.Fetch(assignmentId);
            Account account = new ORM<Account>().Fetch(accountId);
            return assignment != null && account != null && IsAssignedTo(assignment, account.EmailAddress);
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

        public Assignment[] GetAssignmentsInFolderByAssignmentState(AbstractUserContext userContext, string folderId, string stateName)
        {
            AccountService.Instance.CheckUserContext(userContext);
            return assignments.Fetch(new WhereCondition[] { new FieldWhereCondition("entity_folder_id", QueryMatchType.Equals, folderId), new FieldWhereCondition("state", QueryMatchType.Equals, stateName) }, false, true);
        }
    }
}
