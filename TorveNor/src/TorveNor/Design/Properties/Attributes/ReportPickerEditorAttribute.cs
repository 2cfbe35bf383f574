using System;

namespace TorveNor.Design.Properties.Attributes
{
    /// <summary>Edits a report id with a report picker.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class ReportPickerEditorAttribute : Attribute
    {
    }
}
