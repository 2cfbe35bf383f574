using System;

namespace TorveNor.Design.Properties.Attributes
{
    /// <summary>Edits a date value with a date picker (no time).</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class DateEditorAttribute : Attribute
    {
    }
}
