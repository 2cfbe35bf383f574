/*
 * Maps one phone to a row of table phone, keyed by phone_id and tied to its owner by owner_id.
 * Besides the number, it keeps SMS capability, an extension string next to a separate
 * has_extension flag, and the PhoneType enum. The class keeps the extension string and the flag
 * independent of each other. Every property is a data member.
 */
using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Organization
{
    /// <summary>A phone of an account or other owner (table phone).</summary>
    [DataContract]
    [ORMEntity("phone")]
    public class Phone : BaseORMEntity
    {
        [DataMember]
        [ORMPrimaryKeyField("phone_id")]
        public string PhoneId { get; set; }
        [DataMember]
        [ORMField("owner_id")]
        public string OwnerId { get; set; }
        [DataMember]
        [ORMField("number")]
        public string Number { get; set; }
        [DataMember]
        [ORMField("is_sms_capable")]
        public bool IsSMSCapable { get; set; }
        [DataMember]
        [ORMField("has_extension")]
        public bool HasExtension { get; set; }
        [DataMember]
        [ORMField("extension")]
        public string Extension { get; set; }
        [DataMember]
        [ORMField("phone_type")]
        public PhoneType PhoneType { get; set; }
    }
}
