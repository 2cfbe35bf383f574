using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Approvals
{
    /// <summary>One approver of an <see cref="ApprovalData"/> level.</summary>
    [DataContract]
    public class ApproverInfo
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public ApproverType Type { get; set; }
    }
}
