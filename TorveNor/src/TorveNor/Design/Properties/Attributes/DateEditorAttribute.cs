using System;

namespace TorveNor.Design.Properties.Attributes
{
<<<<<<< HEAD
    /// <summary>Edits a date value (no time part) with a date picker.</summary>
=======
    /// <summary>Edits a date value with a date picker (no time).</summary>
>>>>>>> core-foundations
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class DateEditorAttribute : Attribute
    {
    }
}
