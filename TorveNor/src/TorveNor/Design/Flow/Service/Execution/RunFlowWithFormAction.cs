using System.Runtime.Serialization;
using TorveNor.ServiceLayer.Actions;

namespace TorveNor.Design.Flow.Service.Execution
{
    /// <summary>The action that opens an assignment's form (the spelling Intruction is the callers').</summary>
    [DataContract]
    public class RunFlowWithFormAction : BaseActionType
    {
        [DataMember]
        public RunFlowWithFormInstruction Intruction { get; set; }
    }
}
