using System.Runtime.Serialization;

namespace TorveNor.Design.Flow.Service.Execution
{
    /// <summary>Where a running flow stands after a call: done, or waiting at a form. Known by its tracking id.</summary>
    [DataContract]
    [KnownType(typeof(FlowCompletedInstruction))]
    [KnownType(typeof(NextFormInSessionInstruction))]
    public abstract class FlowExecutionStateInstruction
    {
        [DataMember]
        public string FlowTrackingId { get; set; }
    }
}
