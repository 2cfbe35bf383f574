/*
 * ORM entity and WCF data contract for a postal address row: AddressId is the primary key, OwnerId
 * links it to its owner, and each other property maps to the column its ORMField names.
 */
using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Organization
{
    /// <summary>A address of an account or other owner (table address).</summary>
    [DataContract]
    [ORMEntity("address")]
    public class Address : BaseORMEntity
    {
        [DataMember]
        [ORMPrimaryKeyField("address_id")]
        public string AddressId { get; set; }
        /// <summary>
        /// A plain string column; nothing here limits which kind of owner it refers to.
        /// </summary>
        [DataMember]
        [ORMField("owner_id")]
        public string OwnerId { get; set; }
        [DataMember]
        [ORMField("street")]
        public string Street { get; set; }
        [DataMember]
        [ORMField("city")]
        public string City { get; set; }
        [DataMember]
        [ORMField("county")]
        public string County { get; set; }
        [DataMember]
        [ORMField("state")]
        public string State { get; set; }
        [DataMember]
        [ORMField("zip")]
        public string Zip { get; set; }
        [DataMember]
        [ORMField("country")]
        public string Country { get; set; }
    }
}
