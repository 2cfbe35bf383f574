using System;

namespace TorveNor.Design.Properties.Attributes
{
    /// <summary>Edits an object's members inline in the property grid, optionally without its top category.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class EmbeddedEditorAttribute : Attribute
    {
        public bool HideTopCategory { get; set; }
    }
}
