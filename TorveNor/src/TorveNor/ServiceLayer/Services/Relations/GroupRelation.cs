/*
 * Persisted relation whose source is a group, kept in table group_relation with the source in
 * column from_group_id.
 */
using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Relations
{
    /// <summary>A relation from a group.</summary>
    [ORMEntity("group_relation")]
    [DataContract]
    public class GroupRelation : Relation
    {
        [ORMField("from_group_id")]
        [DataMember] public string FromGroupId { get; set; }
    }
}
