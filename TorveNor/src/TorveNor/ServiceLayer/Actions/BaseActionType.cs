using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Actions
{
    /// <summary>An action the portal runs on an entity.</summary>
    [DataContract]
    public class BaseActionType
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public string Category { get; set; }
        [DataMember] public string ActionUniqueName { get; set; }
    }
}
