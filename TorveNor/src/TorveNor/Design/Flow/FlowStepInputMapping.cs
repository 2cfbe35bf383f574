using TorveNor.Design.ConfigurationStorage.Attributes;

namespace TorveNor.Design.Flow
{
    /// <summary>Where a step's input comes from: the flow data named DataName, else a constant value.</summary>
    [Writable]
    public class FlowStepInputMapping
    {
        [WritableValue]
        public string InputName { get; set; }
        [WritableValue]
        public string DataName { get; set; }
        [WritableValue]
        public object ConstantValue { get; set; }
    }
}
