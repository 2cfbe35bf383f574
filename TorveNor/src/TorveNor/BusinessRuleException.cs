using System;

namespace TorveNor
{
    /// <summary>A failure of a business rule, shown to the user with its message.</summary>
    public class BusinessRuleException : Exception
    {
        public BusinessRuleException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
