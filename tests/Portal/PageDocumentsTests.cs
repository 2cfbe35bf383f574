/*
 * Calls the document, comment, knowledge base and chat service clients directly as the logged-in
 * user and checks what each one stores and returns. Each test logs in through ServerFixture.Login
 * and works in a new GUID folder id, so calls such as Single and Length see only that test's own
 * items. None of these folder ids is ever created as a folder.
 */
using System;
using System.Linq;
using System.Text;
using TorveNor.Data.DataTypes;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Chat;
using TorveNor.ServiceLayer.Services.Comment;
using TorveNor.ServiceLayer.Services.Document;
using TorveNor.ServiceLayer.Services.KnowledgeBase;
using TorveNor.ServiceLayer.Utilities;
using Xunit;

namespace Tests.Portal
{
    /// <summary>The documents, comments and chats of a folder through their clients, as the page's jobs call them. Needs the local PostgreSQL.</summary>
    public class PageDocumentsTests
    {
        [Fact]
        public void DocumentCommentKeepsItsFileInTheFolder()
        {
            SessionUserContext user = ServerFixture.Login();
            string folderId = Guid.NewGuid().ToString();
            // The comment carries a file, and the checks below expect that file to become a
            // document in the folder.
            new CommentServiceClient().AddDocumentComment(user, folderId, new Comment() { CommentName = "Spec" }, new FileData("spec.txt", Encoding.UTF8.GetBytes("v1")));

            Document document = new DocumentServiceClient().GetDocumentsByFolderId(user, folderId).Single();
            // The document takes the comment's name, "Spec", rather than the file name "spec.txt".
            Assert.Equal("Spec", document.EntityName);
            Assert.Equal("v1", Encoding.UTF8.GetString(new DocumentServiceClient().GetDocumentData(user, document.DocumentID).Contents));
        }

        [Fact]
        public void KnowledgeBaseSearchesTheFolderItemsByType()
        {
            SessionUserContext user = ServerFixture.Login();
            string folderId = Guid.NewGuid().ToString();
            new DocumentServiceClient().AddDocument(user, folderId, new TitleDescriptionAndFile() { Title = "Manual", File = new FileData("m.txt", new byte[1]) });
            new CommentServiceClient().AddQuickComment(user, folderId, "see the manual");

            KnowledgeBaseServiceClient kb = new KnowledgeBaseServiceClient();
            // Two items are counted: the added document and the quick comment.
            Assert.Equal(2, kb.GetKnowledgeBaseItemsByFolder(user, folderId).Length);
            // The upper-case search text "MANUAL" is expected to match the comment "see the
            // manual". Filtering to the "Comment" type excludes the document titled "Manual".
            Assert.Equal("see the manual", kb.SearchKnowledeBaseItemsByType(user, "MANUAL", null, new[] { "Comment" }, DateTime.Today, null, folderId).Single().Description);
        }

        [Fact]
        public void ChatOfAFolderHasItsCreatorAsParticipant()
        {
            SessionUserContext user = ServerFixture.Login();
            string folderId = Guid.NewGuid().ToString();
            ChatServiceClient chats = new ChatServiceClient();
            string chatId = chats.CreateChat(user, "Chat", ChatType.GROUP, ChatClosingOptions.NEVER_CLOSE, folderId, "30");

            // The creator is the only participant, and it is expected to be the default account,
            // which is the one ServerFixture.Login signs in.
            Assert.Equal(Settings.GetSettings().DefaultAccountEmailAddress, chats.CurrentParticipants(user, folderId).Single().EmailAddress);
            // A new chat has no messages up to the current time.
            Assert.Empty(chats.GetMessageHistoryFromBeginning(user, chatId, DateTime.Now));
        }
    }
}
