using System;

namespace TorveNor.Design.Properties
{
    /// <summary>Edits a report id with a picker of the reports that have a matrix.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class ReportWithMatrixPickerEditorAttribute : Attribute
    {
    }
}
