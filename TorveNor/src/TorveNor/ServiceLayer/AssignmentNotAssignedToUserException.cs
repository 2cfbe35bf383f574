using System;

namespace TorveNor.ServiceLayer
{
    /// <summary>Thrown when a user asks for an assignment that is not assigned to them.</summary>
    public class AssignmentNotAssignedToUserException : Exception
    {
        public AssignmentNotAssignedToUserException(string message) : base(message) { }
        public AssignmentNotAssignedToUserException(string assignmentId, string account)
            : base(string.Format("Assignment '{0}' is not assigned to '{1}'", assignmentId, account)) { }
    }
}
