/*
 * Maps one messenger address to a row of instant_messenger_address. instant_messenger_id is the
 * primary key, owner_id ties the row to its owner, and the InstantMessengerNetwork value sits in
 * the network column. Every mapped property is also a data member, so the entity can cross the
 * service boundary as is.
 */
using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Organization
{
    /// <summary>A messenger address of an account or other owner (table instant_messenger_address).</summary>
    [DataContract]
    [ORMEntity("instant_messenger_address")]
    public class InstantMessengerAddress : BaseORMEntity
    {
        [DataMember]
        [ORMPrimaryKeyField("instant_messenger_id")]
        public string InstantMessengerId { get; set; }
        [DataMember]
        [ORMField("owner_id")]
        public string OwnerId { get; set; }
        [DataMember]
        [ORMField("user_name")]
        public string UserName { get; set; }
        [DataMember]
        [ORMField("network")]
        public InstantMessengerNetwork Network { get; set; }
    }
}
