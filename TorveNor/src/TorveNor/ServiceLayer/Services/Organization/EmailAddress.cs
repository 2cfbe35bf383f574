/*
 * Maps an e-mail address to a row the ORM stores and a data contract WCF can serialize, tied to
 * its owner only by id.
 */
using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Organization
{
    /// <summary>A e-mail address of an account or other owner (table email_address).</summary>
    [DataContract]
    [ORMEntity("email_address")]
    public class EmailAddress : BaseORMEntity
    {
        [DataMember]
        [ORMPrimaryKeyField("email_id")]
        public string EmailId { get; set; }
        /// <summary>
        /// OwnedContacts.ForOwner looks up entries by an equals match on this owner_id column.
        /// </summary>
        [DataMember]
        [ORMField("owner_id")]
        public string OwnerId { get; set; }
        [DataMember]
        [ORMField("email")]
        public string Email { get; set; }
    }
}
