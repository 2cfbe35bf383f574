/*
 * Compares another property's current value on the target with a fixed value using
 * Comparer.Default; equality is the default comparison.
 */
using System;
using System.Collections;

namespace TorveNor.Design.Properties
{
    /// <summary>Hides a member while the named property compares to <see cref="PropertyHiddenByValueAttribute.Value"/> as <see cref="Comparison"/> says.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
    public class PropertyHiddenByValueComparableAttribute : PropertyHiddenByValueAttribute
    {
        public PropertyHiddenByValueComparableAttribute(string propertyName, object value) : this(propertyName, value, ComparisonType.Equal) { }

        public PropertyHiddenByValueComparableAttribute(string propertyName, object value, ComparisonType comparison) : base(propertyName, value, true)
        {
            Comparison = comparison;
        }

        public ComparisonType Comparison { get; private set; }

        public override bool IsHidden(object target)
        {
            // A null target or a missing property gives null, which Comparer.Default orders before
            // any non-null value.
            object current = target?.GetType().GetProperty(PropertyName)?.GetValue(target, null);
            // For current 3 and Value 5 the order is negative, so LessThan hides and GreaterThan
            // shows.
            int order = Comparer.Default.Compare(current, Value);
            switch (Comparison)
            {
                case ComparisonType.NotEqual: return order != 0;
                case ComparisonType.LessThan: return order < 0;
                case ComparisonType.GreaterThan: return order > 0;
                // Equal, and any other comparison, hides on an equal order.
                default: return order == 0;
            }
        }
    }
}
