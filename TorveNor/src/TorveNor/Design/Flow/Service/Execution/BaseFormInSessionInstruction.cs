using System.Runtime.Serialization;

namespace TorveNor.Design.Flow.Service.Execution
{
    /// <summary>The flow waits at a form step: the form to show and the step's tracking id to submit it to.</summary>
    [DataContract]
    public abstract class BaseFormInSessionInstruction : FlowExecutionStateInstruction
    {
        [DataMember]
        public string StepTrackingId { get; set; }
        [DataMember]
        public string FormID { get; set; }
    }
}
