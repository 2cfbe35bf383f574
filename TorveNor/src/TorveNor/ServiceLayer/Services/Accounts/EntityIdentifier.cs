using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Accounts
{
    /// <summary>An entity by id and name (e.g. an account the user may act as).</summary>
    [DataContract]
    public class EntityIdentifier
    {
        [DataMember] public string Id { get; set; }
        [DataMember] public string Name { get; set; }
    }
}
