using System;

namespace TorveNor.Design.Properties.Attributes
{
    /// <summary>Edits a date and time value with a date-time picker.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class DateTimeEditorAttribute : Attribute
    {
    }
}
