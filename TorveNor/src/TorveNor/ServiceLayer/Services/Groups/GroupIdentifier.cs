using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Groups
{
    /// <summary>A group found by a search, by its name.</summary>
    [DataContract]
    public class GroupIdentifier
    {
        [DataMember] public string Name { get; set; }
    }
}
