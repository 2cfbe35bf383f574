using TorveNor.Design.ConfigurationStorage.Attributes;

namespace TorveNor.Design.Report.SubcalcFields
{
    /// <summary>A calculated field of a report (a chart series), named by its output.</summary>
    [Writable]
    public class SubCalcFieldDefinition
    {
        [WritableValue]
        public string OutputName { get; set; }
    }
}
