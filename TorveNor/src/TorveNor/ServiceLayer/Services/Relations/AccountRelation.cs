/*
 * Persisted relation whose source is an account, kept in table account_relation with the source in
 * column from_account_id.
 */
using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Relations
{
    /// <summary>A relation from an account.</summary>
    [ORMEntity("account_relation")]
    [DataContract]
    public class AccountRelation : Relation
    {
        [ORMField("from_account_id")]
        [DataMember] public string FromAccountId { get; set; }
    }
}
