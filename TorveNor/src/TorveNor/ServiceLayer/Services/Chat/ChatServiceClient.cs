/*
 * Gives callers a typed IChatService: each method hands the inherited Call a lambda that names the
 * same operation with the same arguments, and returns what Call returns, adding no checks or
 * conversions of its own.
 */
using System;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Chat
{
    /// <summary>The client of the ChatService. The portal's ServiceHolder hands it out; its operations come with the jobs that call them.</summary>
    public class ChatServiceClient : ServiceClient<IChatService>
    {
        public string CreateChat(AbstractUserContext userContext, string name, ChatType chatType, ChatClosingOptions closingOption, string folderId, string daysToKeep) { return Call(s => s.CreateChat(userContext, name, chatType, closingOption, folderId, daysToKeep)); }
        public ChatParticipant[] CurrentParticipants(AbstractUserContext userContext, string chatId) { return Call(s => s.CurrentParticipants(userContext, chatId)); }
        public ChatMessage[] GetMessageHistory(AbstractUserContext userContext, string chatId, DateTime from, DateTime to) { return Call(s => s.GetMessageHistory(userContext, chatId, from, to)); }
        /// <summary>
        /// Unlike GetMessageHistory this passes only an upper bound, so the service alone decides
        /// where the history starts.
        /// </summary>
        public ChatMessage[] GetMessageHistoryFromBeginning(AbstractUserContext userContext, string chatId, DateTime to) { return Call(s => s.GetMessageHistoryFromBeginning(userContext, chatId, to)); }
    }
}
