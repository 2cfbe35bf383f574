using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.ServiceLayer.Services.ContextData;

namespace TorveNor.Design.Flow.Service.Execution
{
    /// <summary>A flow's inputs saved to run it later (the definition of a stored flow-input registration).</summary>
    [Writable]
    public class StoredFlowData
    {
        [WritableValue]
        public string FlowId { get; set; }
        [WritableValue]
        public DataPair[] Data { get; set; }
    }
}
