/*
 * Validation attribute that reports one Error-level issue when a numeric value is below Minimum.
 */
using System;
using TorveNor.Design.Properties;

namespace TorveNor.Utilities.validation.Rules
{
    /// <summary>The number member must not be below <see cref="Minimum"/> (the bound itself is allowed).</summary>
    public class NumberAboveRuleAttribute : RuleAttribute
    {
        public NumberAboveRuleAttribute(int minimum)
        {
            Minimum = minimum;
        }

        public int Minimum { get; private set; }

        public override ValidationIssue[] RunRule(string name, object owningObject, object value)
        {
            // Null passes. Other values go through Convert.ToDecimal, so with Minimum 0 a value of
            // -1 fails and 0 passes; a value that cannot convert makes the call throw.
            if (value == null || Convert.ToDecimal(value) >= Minimum) return new ValidationIssue[0];
            return new[] { new ValidationIssue(owningObject, string.Format("{0} must not be less than {1}", name, Minimum), null, BreakLevel.Error, name) };
        }
    }
}
