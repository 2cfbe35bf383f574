using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.ServiceInformation
{
    /// <summary>A session kept under a name for calling the services by URL (the service help pages offer them).</summary>
    [ORMEntity("named_session")]
    [DataContract]
    public class NamedSession : BaseORMEntity
    {
        [ORMPrimaryKeyField("id")]
        [DataMember] public string Id { get; set; }

        [ORMField("entity_name")]
        [DataMember] public string EntityName { get; set; }

        [ORMField("account_id")]
        [DataMember] public string AccountId { get; set; }
    }
}
