using System;

namespace TorveNor.Design.Properties
{
    /// <summary>A validation rule put on a member; <see cref="ValidationEngine"/> runs it on the member's value.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
    public abstract class RuleAttribute : Attribute
    {
        /// <summary>The issues of <paramref name="value"/>, the value of member <paramref name="name"/> of <paramref name="owningObject"/>; none when it passes.</summary>
        public abstract ValidationIssue[] RunRule(string name, object owningObject, object value);
    }
}
