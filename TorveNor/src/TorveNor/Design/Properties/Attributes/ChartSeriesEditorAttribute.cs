using System;

namespace TorveNor.Design.Properties.Attributes
{
    /// <summary>Edits chart series against the chart information held in the property <see cref="ChartInfoPropertyName"/>.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class ChartSeriesEditorAttribute : Attribute
    {
        public string ChartInfoPropertyName { get; set; }
    }
}
