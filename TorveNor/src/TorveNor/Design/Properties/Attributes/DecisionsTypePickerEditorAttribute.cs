using System;

namespace TorveNor.Design.Properties.Attributes
{
    /// <summary>Edits a data type with the type picker.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class DecisionsTypePickerEditorAttribute : Attribute
    {
    }
}
