using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Organization
{
    /// <summary>A contact detail of an owner that is no address, phone, e-mail or messenger (table other_contact): a name and its value.</summary>
    [DataContract]
    [ORMEntity("other_contact")]
    public class OtherContact : BaseORMEntity
    {
        [DataMember]
        [ORMPrimaryKeyField("other_contact_id")]
        public string OtherContactId { get; set; }
        [DataMember]
        [ORMField("owner_id")]
        public string OwnerId { get; set; }
        [DataMember]
        [ORMField("name")]
        public string Name { get; set; }
        [DataMember]
        [ORMField("value")]
        public string Value { get; set; }
    }
}
