using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Approvals
{
    /// <summary>The levels of an approval, one after another (the approval chain editor edits it).</summary>
    [DataContract]
    public class ApprovalChain
    {
        [DataMember] public ApprovalData[] Levels { get; set; }
        [DataMember] public ApprovalData ApprovalData { get; set; }
    }
}
