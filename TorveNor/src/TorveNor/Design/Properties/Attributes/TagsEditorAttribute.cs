using System;

namespace TorveNor.Design.Properties.Attributes
{
    /// <summary>Edits a list of tags.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class TagsEditorAttribute : Attribute
    {
    }
}
