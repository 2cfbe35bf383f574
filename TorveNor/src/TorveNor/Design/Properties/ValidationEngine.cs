/*
 * Collects validation issues for an object in two passes. First, every public instance field and
 * readable non-indexed property that carries RuleAttribute instances (inherited ones included) has
 * its value checked by each rule. Then, if the object implements IValidationSource, its own issues
 * are appended. IsValid reduces the result to whether any issue is at error level or above.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TorveNor.Design.Properties
{
    /// <summary>Runs the rule attributes on an object's members, and the object's own checks when it is an <see cref="IValidationSource"/>.</summary>
    public static class ValidationEngine
    {
        public static ValidationIssue[] RunRulesOnObject(object target)
        {
            List<ValidationIssue> issues = new List<ValidationIssue>();
            // A null target yields an empty array rather than an exception.
            if (target == null) return issues.ToArray();
            foreach (MemberInfo member in target.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                PropertyInfo property = member as PropertyInfo;
                FieldInfo field = member as FieldInfo;
                // Indexers and write-only properties are skipped because their value cannot be
                // read without arguments. Methods, events and nested types are skipped because
                // they are neither property nor field.
                if ((property == null || !property.CanRead || property.GetIndexParameters().Length > 0) && field == null) continue;
                RuleAttribute[] rules = (RuleAttribute[])member.GetCustomAttributes(typeof(RuleAttribute), true);
                if (rules.Length == 0) continue;
                object value = property != null ? property.GetValue(target, null) : field.GetValue(target);
                foreach (RuleAttribute rule in rules)
                {
                    foreach (ValidationIssue issue in rule.RunRule(member.Name, target, value) ?? new ValidationIssue[0])
                    {
                        if (issue == null) continue;
                        // Issues that a rule leaves unattributed are tied to the member and object
                        // being checked; values the rule already set are kept.
                        if (issue.ReferenceProperty == null) issue.ReferenceProperty = member.Name;
                        if (issue.Source == null) issue.Source = target;
                        issues.Add(issue);
                    }
                }
            }
            IValidationSource source = target as IValidationSource;
            if (source != null) issues.AddRange((source.GetValidationIssues() ?? new ValidationIssue[0]).Where(i => i != null));
            return issues.ToArray();
        }

        /// <summary>True when no issue of <paramref name="target"/> reaches <see cref="BreakLevel.Error"/>.</summary>
        public static bool IsValid(object target)
        {
            // Issues below Error, such as warnings, do not make the object invalid; the test
            // relies on the numeric order of BreakLevel.
            return !RunRulesOnObject(target).Any(i => i.Level >= BreakLevel.Error);
        }
    }
}
