using System;

namespace TorveNor.Design.Properties.Attributes
{
    /// <summary>Edits a date value (no time part) with a date picker.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class DateEditorAttribute : Attribute
    {
    }
}
