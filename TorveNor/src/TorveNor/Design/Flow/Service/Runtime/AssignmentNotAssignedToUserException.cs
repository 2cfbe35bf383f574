using System;

namespace TorveNor.Design.Flow.Service.Runtime
{
    /// <summary>The assignment is not given to the account of the user context.</summary>
    public class AssignmentNotAssignedToUserException : Exception
    {
        public AssignmentNotAssignedToUserException(string assignmentId, string account)
            : base(string.Format("Assignment '{0}' is not assigned to '{1}'", assignmentId, account))
        {
        }
    }
}
