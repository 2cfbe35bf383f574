using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Approvals
{
    /// <summary>One level of an <see cref="ApprovalChain"/>; its members come with the editors that set them.</summary>
    [DataContract]
    public class ApprovalData
    {
        [DataMember] public ApproverInfo[] Approvers { get; set; }
        [DataMember] public HowManyApprovers HowManyApprovers { get; set; }
    }
}
