using System.Runtime.Serialization;
using TorveNor.ServiceLayer.Services.ContextData;

namespace TorveNor.Design.Flow.Service.Execution
{
    /// <summary>The flow has ended; ResultData is the data of the outcome it ended by.</summary>
    [DataContract]
    public class FlowCompletedInstruction : FlowExecutionStateInstruction
    {
        [DataMember]
        public DataPair[] ResultData { get; set; }
    }
}
