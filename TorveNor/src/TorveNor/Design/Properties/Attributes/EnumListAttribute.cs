using System;

namespace TorveNor.Design.Properties.Attributes
{
    /// <summary>Edits a string array as a list of names of the enum <see cref="EnumType"/>.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class EnumListAttribute : Attribute
    {
        public EnumListAttribute(Type enumType)
        {
            EnumType = enumType;
        }

        public Type EnumType { get; private set; }
        public bool Sort { get; set; }
    }
}
