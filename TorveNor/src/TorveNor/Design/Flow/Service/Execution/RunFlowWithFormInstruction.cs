using System.Runtime.Serialization;

namespace TorveNor.Design.Flow.Service.Execution
{
    /// <summary>Opens the form a running flow waits at for an assignment (FormForAssignmentId) of it.</summary>
    [DataContract]
    public class RunFlowWithFormInstruction : BaseFormInSessionInstruction
    {
        [DataMember]
        public string FormForAssignmentId { get; set; }
        [DataMember] public string MessageIfFormOrFlowIsNotCurrent { get; set; }
    }
}
