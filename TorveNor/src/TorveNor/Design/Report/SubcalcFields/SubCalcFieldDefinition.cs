using TorveNor.Design.ConfigurationStorage.Attributes;

namespace TorveNor.Design.Report.SubcalcFields
{
    /// <summary>A calculated field of a report (a sub-total, a chart series): the calculation over a field, named by its output.</summary>
    [Writable]
    public class SubCalcFieldDefinition
    {
        [WritableValue]
        public string OutputName { get; set; }

        [WritableValue]
        public string FieldName { get; set; }

        [WritableValue]
        public CalculationType TypeOfCalc { get; set; }

        [WritableValue]
        public string Format { get; set; }
    }
}
