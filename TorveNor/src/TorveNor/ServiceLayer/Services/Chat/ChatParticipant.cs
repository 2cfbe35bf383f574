/*
 * Maps one chat participant row, linked to its chat by ChatId and naming the member by e-mail
 * address. ChatService orders participants by JoinedOnDate.
 */
using System;
using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Chat
{
    [ORMEntity("chat_participant")]
    [DataContract]
    public class ChatParticipant : BaseORMEntity
    {
        [ORMPrimaryKeyField("chat_participant_id")]
        [DataMember] public string ChatParticipantId { get; set; }

        [ORMField("chat_id")]
        [DataMember] public string ChatId { get; set; }

        [ORMField("email_address")]
        [DataMember] public string EmailAddress { get; set; }

        [ORMField("joined_on_date")]
        [DataMember] public DateTime JoinedOnDate { get; set; }
    }
}
