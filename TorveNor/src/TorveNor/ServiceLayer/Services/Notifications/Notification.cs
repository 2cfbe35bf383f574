/*
 * ORM entity and WCF data contract in one: each property carries a DataMember for transport and an
 * ORMField naming its column in the notification table, with NotificationID as the primary key.
 */
using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Notifications
{
    /// <summary>An account's notification on the entities of one type in a folder (table notification); NotificationModes holds NotificationMode names.</summary>
    [DataContract]
    [ORMEntity("notification")]
    public class Notification : BaseORMEntity
    {
        [DataMember]
        [ORMPrimaryKeyField("notification_id")]
        public string NotificationID { get; set; }
        [DataMember]
        [ORMField("entity_folder_id")]
        public string EntityFolderID { get; set; }
        [DataMember]
        [ORMField("account_id")]
        public string AccountID { get; set; }
        /// <summary>
        /// Holds a type name as a string, like the EntityName values NotificationService offers as
        /// types.
        /// </summary>
        [DataMember]
        [ORMField("notification_type_name")]
        public string NotificationTypeName { get; set; }
        /// <summary>
        /// A string array mapped to a single column; how it is stored there is the ORM's concern.
        /// </summary>
        [DataMember]
        [ORMField("notification_modes")]
        public string[] NotificationModes { get; set; }
        [DataMember]
        [ORMField("enabled")]
        public bool Enabled { get; set; }
    }
}
