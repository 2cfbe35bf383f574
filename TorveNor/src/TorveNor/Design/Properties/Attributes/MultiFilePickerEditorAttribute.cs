using System;

namespace TorveNor.Design.Properties.Attributes
{
    /// <summary>Edits a list of files with a multiple-file picker.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class MultiFilePickerEditorAttribute : Attribute
    {
    }
}
