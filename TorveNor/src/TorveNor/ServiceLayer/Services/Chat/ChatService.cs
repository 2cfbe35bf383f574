/*
 * Creates folder chats and reads their participants and message history, using three ORM tables.
 * CreateChat stores the chat and then its creator as the first participant, whose address it takes
 * from the current account. The read operations accept either a chat id or a folder id: ChatIds
 * turns the argument into the matching chat ids, and the participant and message rows are then
 * filtered in memory against that set.
 */
using System;
using System.Linq;
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Chat
{
    /// <summary>
    /// The chats of folders, their participants and messages, kept through the ORM. A chat is named by its id or by the
    /// folder it is attached to; its creator is its first participant.
    /// </summary>
    [AutoRegisterService("ChatService", typeof(IChatService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class ChatService : IChatService
    {
        /// <summary>
        /// The shared instance for in-process callers.
        /// </summary>
        public static readonly ChatService Instance = new ChatService();

        private readonly ORM<ChatData> chats = new ORM<ChatData>();
        private readonly ORM<ChatParticipant> participants = new ORM<ChatParticipant>();
        private readonly ORM<ChatMessage> messages = new ORM<ChatMessage>();

        [RegisterUser]
        public string CreateChat(AbstractUserContext userContext, string name, ChatType chatType, ChatClosingOptions closingOption, string folderId, string daysToKeep)
        {
            ChatData chat = new ChatData() { ChatId = Guid.NewGuid().ToString(), EntityFolderID = folderId, EntityName = name, ChatType = chatType.ToString(),
                ClosingOption = closingOption.ToString(), DaysToKeep = daysToKeep, CreatedOnDate = DateTime.Now };
            chats.Store(chat);
            // The creator's e-mail comes from AccountService.GetCurrentAccount, which throws for a
            // context it can't resolve.
            participants.Store(new ChatParticipant() { ChatParticipantId = Guid.NewGuid().ToString(), ChatId = chat.ChatId,
                EmailAddress = AccountService.Instance.GetCurrentAccount(userContext).EmailAddress, JoinedOnDate = DateTime.Now });
            return chat.ChatId;
        }

        private string[] ChatIds(string chatOrFolderId)
        {
            // An id that exists as a chat is used alone. Otherwise it is treated as a folder id,
            // and all chats of that folder are used, which may be none and give empty results.
            if (chats.Exists(chatOrFolderId)) return new[] { chatOrFolderId };
            return chats.Fetch(new WhereCondition[] { new FieldWhereCondition("entity_folder_id", QueryMatchType.Equals, chatOrFolderId) }, false, true).Select(c => c.ChatId).ToArray();
        }

        [RegisterUser]
        public ChatParticipant[] CurrentParticipants(AbstractUserContext userContext, string chatId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            string[] ids = ChatIds(chatId);
            // Fetches every participant row and filters by chat id in memory, ordered by join
            // time.
            return participants.Fetch(false, true).Where(p => ids.Contains(p.ChatId)).OrderBy(p => p.JoinedOnDate).ToArray();
        }

        [RegisterUser]
        public ChatMessage[] GetMessageHistory(AbstractUserContext userContext, string chatId, DateTime from, DateTime to)
        {
            AccountService.Instance.CheckUserContext(userContext);
            string[] ids = ChatIds(chatId);
            // Both bounds are inclusive. For example, with to equal to a message's SentOnDate,
            // that message is included.
            return messages.Fetch(false, true).Where(m => ids.Contains(m.ChatId) && m.SentOnDate >= from && m.SentOnDate <= to).OrderBy(m => m.SentOnDate).ToArray();
        }

        [RegisterUser]
        public ChatMessage[] GetMessageHistoryFromBeginning(AbstractUserContext userContext, string chatId, DateTime to)
        {
            // DateTime.MinValue as the lower bound lets every message up to to pass.
            return GetMessageHistory(userContext, chatId, DateTime.MinValue, to);
        }
    }
}
