using System;

namespace TorveNor.ServiceLayer
{
    /// <summary>Thrown when a user asks for an assignment that is not assigned to them.</summary>
    public class AssignmentNotAssignedToUserException : Exception
    {
        public AssignmentNotAssignedToUserException(string message) : base(message) { }
    }
}
