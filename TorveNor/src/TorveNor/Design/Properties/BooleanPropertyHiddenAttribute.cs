using System;

namespace TorveNor.Design.Properties
{
    /// <summary>Hides a member while the boolean property <see cref="PropertyHiddenByValueAttribute.PropertyName"/> is <c>hideWhen</c> (true by default).</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
    public class BooleanPropertyHiddenAttribute : PropertyHiddenByValueAttribute
    {
        public BooleanPropertyHiddenAttribute(string propertyName) : this(propertyName, true) { }

        public BooleanPropertyHiddenAttribute(string propertyName, bool hideWhen) : base(propertyName, hideWhen, true) { }
    }
}
