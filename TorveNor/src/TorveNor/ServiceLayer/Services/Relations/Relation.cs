using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Relations
{
    /// <summary>A relation of a kind (RelationInfoId) to an account or a group; its subclasses say where it starts.</summary>
    [DataContract]
    [KnownType(typeof(AccountRelation))]
    [KnownType(typeof(GroupRelation))]
    public abstract class Relation : BaseORMEntity
    {
        [ORMPrimaryKeyField]
        [DataMember] public string Id { get; set; }
        [ORMField("relation_info_id")]
        [DataMember] public string RelationInfoId { get; set; }
        [ORMField("relation_type")]
        [DataMember] public RelationType RelationType { get; set; }
        [ORMField("to_account_id")]
        [DataMember] public string ToAccountId { get; set; }
        [ORMField("to_group_id")]
        [DataMember] public string ToGroupId { get; set; }
    }
}
