/*
 * Maps one chat row to an ORM entity and data contract, tied to a folder through EntityFolderID.
 * ChatService looks chats up both by ChatId and by that folder id.
 */
using System;
using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Chat
{
    /// <summary>A chat attached to a folder (its EntityFolderID).</summary>
    [ORMEntity("chat")]
    [DataContract]
    public class ChatData : BaseORMEntity
    {
        [ORMPrimaryKeyField("chat_id")]
        [DataMember] public string ChatId { get; set; }

        [ORMField("entity_folder_id")]
        [DataMember] public string EntityFolderID { get; set; }

        [ORMField("entity_name")]
        [DataMember] public string EntityName { get; set; }

        /// <summary>
        /// Holds the ChatType enum's name as text, written by CreateChat.
        /// </summary>
        [ORMField("chat_type")]
        [DataMember] public string ChatType { get; set; }

        /// <summary>
        /// Holds a ChatClosingOptions member name, such as "NEVER_CLOSE".
        /// </summary>
        [ORMField("closing_option")]
        [DataMember] public string ClosingOption { get; set; }

        /// <summary>
        /// Stored as text exactly as the caller passed it.
        /// </summary>
        [ORMField("days_to_keep")]
        [DataMember] public string DaysToKeep { get; set; }

        [ORMField("created_on_date")]
        [DataMember] public DateTime CreatedOnDate { get; set; }
    }
}
