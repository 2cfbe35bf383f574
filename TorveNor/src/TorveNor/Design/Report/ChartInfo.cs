using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Report.SubcalcFields;

namespace TorveNor.Design.Report
{
    /// <summary>What a chart draws: from the report or its matrix, the series offered and the series shown.</summary>
    [Writable]
    public class ChartInfo
    {
        [WritableValue]
        public ChartType ChartType { get; set; }

        [WritableValue]
        public bool UseMatrixAsSource { get; set; }

        [WritableValue]
        public SubCalcFieldDefinition[] AvailableSeries { get; set; }

        [WritableValue]
        public SubCalcFieldDefinition[] FieldsDefinition { get; set; }

        [WritableValue]
        public string Title { get; set; }

        /// <summary>The chart's total is the report's row count.</summary>
        [WritableValue]
        public bool UseTotals { get; set; }

        [WritableValue]
        public bool CanUseCustomColors { get; set; }
    }
}
