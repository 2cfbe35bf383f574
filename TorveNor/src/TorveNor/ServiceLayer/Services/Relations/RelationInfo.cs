/*
 * Persisted relation kind in table relation_info: a primary-key id and the kind's name in column
 * entity_name.
 */
using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Relations
{
    /// <summary>A kind of relation ("manages"), by name.</summary>
    [ORMEntity("relation_info")]
    [DataContract]
    public class RelationInfo : BaseORMEntity
    {
        [ORMPrimaryKeyField]
        [DataMember] public string Id { get; set; }
        [ORMField("entity_name")]
        [DataMember] public string EntityName { get; set; }
    }
}
