using System;

namespace TorveNor.Design.Properties.Attributes
{
    /// <summary>Edits a type name with a picker of the types of <see cref="Category"/>.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class TypePickerEditorAttribute : Attribute
    {
        public TypePickerEditorAttribute() : this(TypeCategory.Default) { }

        public TypePickerEditorAttribute(TypeCategory category)
        {
            Category = category;
        }

        public TypeCategory Category { get; private set; }
    }
}
