using System.Runtime.Serialization;
using TorveNor.ServiceLayer.Services.Accounts;

namespace TorveNor.ServiceLayer.Actions.Common
{
    /// <summary>The entities an entity picker lists: their ids and names.</summary>
    [DataContract]
    public class EntitySearchReturn
    {
        [DataMember] public EntityIdentifier[] EntityIdentifiers { get; set; }
    }
}
