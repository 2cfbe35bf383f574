/*
 * Maps one account_group row, keyed by GroupId, which is also sent as a data contract to
 * pick-groups actions.
 */
using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Accounts
{
    /// <summary>A group of accounts.</summary>
    [ORMEntity("account_group")]
    [DataContract]
    public class Group : BaseORMEntity
    {
        [ORMPrimaryKeyField("group_id")]
        [DataMember] public string GroupId { get; set; }

        [ORMField("entity_name")]
        [DataMember] public string EntityName { get; set; }
    }
}
