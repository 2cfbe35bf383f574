using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Groups
{
    /// <summary>What a search of the groups found.</summary>
    [DataContract]
    public class GroupSearchReturn
    {
        [DataMember] public GroupIdentifier[] GroupIdentifiers { get; set; }
    }
}
