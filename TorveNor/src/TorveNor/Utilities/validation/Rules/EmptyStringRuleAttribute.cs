/*
 * Validation attribute that reports one issue when a member's value is null, empty or white space.
 * The issue uses a custom message, or else "<name> must not be empty", at the chosen break level,
 * which is Error by default.
 */
using TorveNor.Design.Properties;

namespace TorveNor.Utilities.validation.Rules
{
    /// <summary>The string member must not be null or empty (white space counts as empty).</summary>
    public class EmptyStringRuleAttribute : RuleAttribute
    {
        public EmptyStringRuleAttribute() : this(null, BreakLevel.Error) { }

        public EmptyStringRuleAttribute(BreakLevel breakLevel) : this(null, breakLevel) { }

        public EmptyStringRuleAttribute(string message) : this(message, BreakLevel.Error) { }

        public EmptyStringRuleAttribute(string message, BreakLevel breakLevel)
        {
            Message = message;
            BreakLevel = breakLevel;
        }

        public string Message { get; private set; }
        public BreakLevel BreakLevel { get; private set; }

        public override ValidationIssue[] RunRule(string name, object owningObject, object value)
        {
            // A value that is not a string becomes null through the cast, so it is reported as
            // empty.
            if (!string.IsNullOrWhiteSpace(value as string)) return new ValidationIssue[0];
            return new[] { new ValidationIssue(owningObject, Message ?? name + " must not be empty", null, BreakLevel, name) };
        }
    }
}
