/*
 * Validation attribute that reports one Error-level issue when a numeric value is above Maximum.
 */
using System;
using TorveNor.Design.Properties;

namespace TorveNor.Utilities.validation.Rules
{
    /// <summary>The number member must not be above <see cref="Maximum"/> (the bound itself is allowed).</summary>
    public class NumberBelowRuleAttribute : RuleAttribute
    {
        public NumberBelowRuleAttribute(int maximum)
        {
            Maximum = maximum;
        }

        public int Maximum { get; private set; }

        public override ValidationIssue[] RunRule(string name, object owningObject, object value)
        {
            // Null passes. With Maximum 10, 10 passes and 10.5 fails, because the comparison is
            // done in decimal; a value that cannot convert makes Convert.ToDecimal throw.
            if (value == null || Convert.ToDecimal(value) <= Maximum) return new ValidationIssue[0];
            return new[] { new ValidationIssue(owningObject, string.Format("{0} must not be greater than {1}", name, Maximum), null, BreakLevel.Error, name) };
        }
    }
}
