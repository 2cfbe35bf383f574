/*
 * Maps one chat message row, linked to its chat by ChatId. ChatService filters and orders messages
 * by SentOnDate.
 */
using System;
using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Chat
{
    [ORMEntity("chat_message")]
    [DataContract]
    public class ChatMessage : BaseORMEntity
    {
        [ORMPrimaryKeyField("chat_message_id")]
        [DataMember] public string ChatMessageId { get; set; }

        [ORMField("chat_id")]
        [DataMember] public string ChatId { get; set; }

        [ORMField("from_email_address")]
        [DataMember] public string FromEmailAddress { get; set; }

        [ORMField("message")]
        [DataMember] public string Message { get; set; }

        /// <summary>
        /// GetMessageHistory compares this inclusively at both ends of the range.
        /// </summary>
        [ORMField("sent_on_date")]
        [DataMember] public DateTime SentOnDate { get; set; }
    }
}
