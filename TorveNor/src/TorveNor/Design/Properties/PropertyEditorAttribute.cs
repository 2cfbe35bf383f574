using System;

namespace TorveNor.Design.Properties
{
    /// <summary>Names (assembly-qualified) the editor control that edits a member in the property grid.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class PropertyEditorAttribute : Attribute
    {
        public PropertyEditorAttribute(string editorTypeName)
        {
            EditorTypeName = editorTypeName;
        }

        public string EditorTypeName { get; private set; }
    }
}
