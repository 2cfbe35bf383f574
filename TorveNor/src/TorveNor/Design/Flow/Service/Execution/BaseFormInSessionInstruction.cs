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
        [DataMember] public string FormTitle { get; set; }
        [DataMember] public bool OverrideFormTitle { get; set; }
        [DataMember] public bool OwnWindowSetSizeOnlyIfNotSpecified { get; set; }
        /// <summary>The size and position kinds (SizeType, FormPositionType) have no values set anywhere yet: they are not sent.</summary>
        public SizeType SizeTypeInOwnWindow { get; set; }
        [DataMember] public int OwnWindowWidth { get; set; }
        [DataMember] public int OwnWindowHeight { get; set; }
        [DataMember] public bool SubDialogSetSizeOnlyIfNotSpecified { get; set; }
        public SizeType SizeTypeInSubDialog { get; set; }
        [DataMember] public int SubDialogWidth { get; set; }
        [DataMember] public int SubDialogHeight { get; set; }
        public FormPositionType SubDialogPositionType { get; set; }
        [DataMember] public bool DoNotAllowResize { get; set; }
    }
}
