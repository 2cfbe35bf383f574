using TorveNor.Design.ConfigurationStorage.Attributes;

namespace TorveNor.Design.Flow
{
    /// <summary>The step an outcome of a step leads to; no next step ends the flow there.</summary>
    [Writable]
    public class FlowStepOutcomePath
    {
        [WritableValue]
        public string OutcomeName { get; set; }
        [WritableValue]
        public string NextStepId { get; set; }
    }
}
