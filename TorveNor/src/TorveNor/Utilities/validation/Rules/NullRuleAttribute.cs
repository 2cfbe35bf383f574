/*
 * Validation attribute that reports one Error-level issue, "<name> must not be null", when the
 * member's value is null, and no issue otherwise.
 */
using TorveNor.Design.Properties;

namespace TorveNor.Utilities.validation.Rules
{
    /// <summary>The member must not be null.</summary>
    public class NullRuleAttribute : RuleAttribute
    {
        public override ValidationIssue[] RunRule(string name, object owningObject, object value)
        {
            if (value != null) return new ValidationIssue[0];
            return new[] { new ValidationIssue(owningObject, name + " must not be null", null, BreakLevel.Error, name) };
        }
    }
}
