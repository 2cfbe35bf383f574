using System;

namespace TorveNor.Design.Properties
{
    /// <summary>
    /// Hides a member while the property <see cref="PropertyName"/> of the same object has the value
    /// <see cref="Value"/> (or, with <see cref="HideWhenEqual"/> false, while it has another value).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
    public class PropertyHiddenByValueAttribute : Attribute
    {
        public PropertyHiddenByValueAttribute(string propertyName, object value) : this(propertyName, value, true) { }

        public PropertyHiddenByValueAttribute(string propertyName, object value, bool isHidden)
        {
            PropertyName = propertyName;
            Value = value;
            HideWhenEqual = isHidden;
        }

        public string PropertyName { get; private set; }
        public object Value { get; private set; }
        public bool HideWhenEqual { get; private set; }

        /// <summary>Whether the member is hidden on <paramref name="target"/>.</summary>
        public virtual bool IsHidden(object target)
        {
            object current = target?.GetType().GetProperty(PropertyName)?.GetValue(target, null);
            bool equal = Value == null ? current == null
                : current != null && (Equals(Value, current) || string.Equals(Value.ToString(), current.ToString()));
            return equal == HideWhenEqual;
        }
    }
}
