using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Folder
{
    /// <summary>An entity (ReferenceId) an account marked as a favorite.</summary>
    [ORMEntity("favorite")]
    [DataContract]
    public class FavoriteReturn : BaseORMEntity
    {
        [ORMPrimaryKeyField]
        [DataMember] public string Id { get; set; }

        [ORMField("account_id")]
        [DataMember] public string AccountId { get; set; }

        [ORMField("reference_id")]
        [DataMember] public string ReferenceId { get; set; }

        /// <summary>The name the favorite shows under.</summary>
        [ORMField("entity_name")]
        [DataMember] public string Name { get; set; }
    }
}
