using System;
using System.Collections;

namespace TorveNor.Design.Properties
{
    /// <summary>The member must have a value: not null, not an empty string, not an empty list.</summary>
    public class RequiredPropertyAttribute : RuleAttribute
    {
        public RequiredPropertyAttribute(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }

        public override ValidationIssue[] RunRule(string name, object owningObject, object value)
        {
            bool missing = value == null || (value is string text ? text.Length == 0 : value is ICollection list && list.Count == 0);
            return missing ? new[] { new ValidationIssue(owningObject, Message ?? name + " is required", null, BreakLevel.Error, name) } : new ValidationIssue[0];
        }
    }
}
