using System;

namespace TorveNor.Design.Properties.Attributes
{
    /// <summary>Edits the tags a form sets.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class FormTagsEditorAttribute : Attribute
    {
    }
}
