using System;

namespace TorveNor.Design.Properties.Attributes
{
    /// <summary>Edits a string as rich text; <see cref="SaveAsPropertyText"/> keeps the text in the property itself.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class RichTextInputEditorAttribute : Attribute
    {
        public RichTextInputEditorAttribute(bool saveAsPropertyText = false, bool isEditorEnabled = true)
        {
            SaveAsPropertyText = saveAsPropertyText;
            IsEditorEnabled = isEditorEnabled;
        }

        public bool SaveAsPropertyText { get; private set; }
        public bool IsEditorEnabled { get; private set; }
    }
}
