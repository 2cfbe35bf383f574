using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Actions
{
    /// <summary>An action offered on an entity or folder, as the portal lists it.</summary>
    [DataContract]
    public class ActionHeader
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public string Category { get; set; }
        [DataMember] public string ActionUniqueName { get; set; }
    }
}
