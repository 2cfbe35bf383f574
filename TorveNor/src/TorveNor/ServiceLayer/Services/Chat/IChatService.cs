/*
 * WCF contract for chat: creating a chat and reading a chat's current participants and message
 * history. Every operation takes the caller's AbstractUserContext first, and the read operations
 * name the chat by its string id.
 */
using System;
using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Chat
{
    [ServiceContract]
    public interface IChatService
    {
        [OperationContract] string CreateChat(AbstractUserContext userContext, string name, ChatType chatType, ChatClosingOptions closingOption, string folderId, string daysToKeep);
        [OperationContract] ChatParticipant[] CurrentParticipants(AbstractUserContext userContext, string chatId);
        /// <summary>
        /// from and to bound the history window.
        /// </summary>
        [OperationContract] ChatMessage[] GetMessageHistory(AbstractUserContext userContext, string chatId, DateTime from, DateTime to);
        [OperationContract] ChatMessage[] GetMessageHistoryFromBeginning(AbstractUserContext userContext, string chatId, DateTime to);
    }
}
