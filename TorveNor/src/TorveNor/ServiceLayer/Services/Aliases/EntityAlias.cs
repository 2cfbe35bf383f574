using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Aliases
{
    /// <summary>A name an entity (a flow...) is also reached by, e.g. in a URL's "FlowAlias".</summary>
    [ORMEntity("entity_alias")]
    [DataContract]
    public class EntityAlias : BaseORMEntity
    {
        [ORMPrimaryKeyField("id")]
        [DataMember] public string Id { get; set; }

        [ORMField("entity_id")]
        [DataMember] public string EntityId { get; set; }

        [ORMField("alias")]
        [DataMember] public string Alias { get; set; }
    }
}
