/*
 * Exercises the portal-facing account, folder, document, comment and common-action services end to
 * end through their generated clients, against a server that the shared "Server" collection has
 * already booted. Each test logs in as the default account, either with password credentials or
 * through ServerFixture.Login, and passes the returned session to every later call. Tests that
 * need a folder of their own use a new GUID string as its id, so rows stored by earlier runs never
 * show up in their summaries. Entities are seeded either through ORM<T>.Store or through the
 * service clients, then read back through the folder service.
 */
using System;
using System.Linq;
using System.ServiceModel;
using RenroNix;
using TorveNor.Data.DataTypes;
using TorveNor.Data.ORMapper;
using TorveNor.Design.Report;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Actions.Common;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.Assignments;
using TorveNor.ServiceLayer.Services.Comment;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.Document;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;
using Xunit;

namespace Tests.Portal
{
    /// <summary>
    /// The server's boot steps make the first account and host the core services; the portal's clients reach them
    /// over BasicHttp as ServiceClientsAspNetHelper points them. Needs the local PostgreSQL of scripts/start-db.sh.
    /// </summary>
    [Collection("Server")]
    public class PortalServicesTests
    {
        /// <summary>
        /// Read once from the shared settings; the tests use it both as the login id and as the
        /// name of the account's home folder.
        /// </summary>
        static readonly string email = Settings.GetSettings().DefaultAccountEmailAddress;

        [Fact]
        public void LogsInByPasswordAndRefusesAWrongOne()
        {
            AccountServiceClient client = new AccountServiceClient();
            // LoginUser trades the password credentials for a session context, which
            // CheckUserContext then accepts and GetCurrentAccount resolves back to the same
            // address.
            SessionUserContext session = client.LoginUser(new PasswordCredentialsUserContext() { UserID = email, Password = EnsureDefaultAccount.DEFAULT_ACCOUNT_PASSWORD });
            client.CheckUserContext(session);
            Assert.Equal(email, client.GetCurrentAccount(session).EmailAddress);

            // A wrong password reaches the client as a service fault rather than a false result,
            // and ThrowsAny accepts FaultException or any fault type derived from it.
            Assert.ThrowsAny<FaultException>(() => client.CheckUserContext(new PasswordCredentialsUserContext() { UserID = email, Password = "wrong" }));
        }

        [Fact]
        public void HomeFolderTreeOfTheUser()
        {
            SessionUserContext session = ServerFixture.Login();
            FolderServiceClient folders = new FolderServiceClient();

            // The public system folder sits at nesting level 1 among the roots, while the user's
            // home folder is not returned as a root; it is found only by its path, a slash
            // followed by the address.
            FolderForTree[] roots = folders.GetMyRootFoldersForTree(session);
            Assert.Contains(roots, f => f.FolderID == SystemFolder.PublicFolder.ToString() && f.NestingLevel == 1);
            Assert.DoesNotContain(roots, f => f.FolderName == email);
            FolderForTree home = folders.GetFolderForTreeByPath(session, "/" + email);
            Assert.Equal(email, home.FolderName);
            // Fetching the same folder by id must give the same full path as the path lookup did.
            Assert.Equal(home.FullPath, folders.GetFolderForTreeById(session, home.FolderID).FullPath);
        }

        [Fact]
        public void SummariesOfAFolderBringItsPageReportAndAssignment()
        {
            string folderId = Guid.NewGuid().ToString();
            ElementRegistration page = new ElementRegistration { ComponentRegistrationId = Guid.NewGuid().ToString(), EntityName = "Overview", ElementType = ElementType.Page, EntityFolderID = folderId };
            StoredReport report = new StoredReport { ReportName = "Orders", FolderId = folderId };
            Assignment assignment = new Assignment { EntityName = "Review", AllAssignments = email, State = "Completed", EntityFolderID = folderId };
            // Stored straight through the ORM rather than a service, so the folder service must
            // find them by their folder id alone.
            new ORM<ElementRegistration>().Store(page);
            new ORM<StoredReport>().Store(report);
            new ORM<Assignment>().Store(assignment);

            FolderEntitySummaryData[] summaries = new FolderServiceClient().GetFolderEntitySummaries(ServerFixture.Login(), folderId);
            // Pages and reports come back as EntityHeaderData and assignments as the Assignment
            // itself; anything else maps to null and fails the match. Both sides are sorted
            // because the order of summaries is not asserted.
            Assert.Equal(new[] { page.Id, report.ReportId, assignment.AssignmentId }.OrderBy(i => i), // the page and report by their header rows, as the timeline reads them
                summaries.Select(s => s.EntityData.OutputValue).Select(v => (v as EntityHeaderData)?.Id ?? (v as Assignment)?.AssignmentId).OrderBy(i => i));
        }

        [Fact]
        public void SummariesOfAFolderBringTheStoredDocumentAndCommentUntilTheDocumentIsDeleted()
        {
            SessionUserContext session = ServerFixture.Login();
            string folderId = Guid.NewGuid().ToString();
            string documentId = new DocumentServiceClient().AddDocument(session, folderId, new TitleDescriptionAndFile { Title = "Notes", File = new FileData("notes.txt", new byte[] { 1 }) });
            new CommentServiceClient().AddQuickComment(session, folderId, "Looks good");
            FolderServiceClient folders = new FolderServiceClient();
            // Short type names are sorted before comparing, so the test holds whatever order the
            // summaries come in.
            Assert.Equal(new[] { "Comment", "Document" }, folders.GetFolderEntitySummaries(session, folderId).Select(s => s.EntityShortTypeName).OrderBy(n => n));

            // The delete is addressed by the document's id and the full name of the Document type;
            // afterwards exactly one summary, the comment's, must remain.
            new CommonActionServiceClient().DeleteMultiEntityAction(session, new[] { new EntityAction { EntityId = documentId, EntityTypeName = typeof(Document).FullName } });
            Assert.Equal("Comment", Assert.Single(folders.GetFolderEntitySummaries(session, folderId)).EntityShortTypeName);
        }

        [Fact]
        public void AReportDeletedByTheTypeItsFolderGivesItLeavesTheReportTree()
        {
            SessionUserContext session = ServerFixture.Login();
            string folderId = Guid.NewGuid().ToString();
            StoredReport report = new StoredReport { ReportName = "Orders", FolderId = folderId, Definition = new ReportDefinition() };
            new ORM<StoredReport>().Store(report);
            // The summary's header supplies both the id and the type name used for the delete, so
            // the report is removed as whatever type the folder listing gives it.
            EntityHeaderData header = (EntityHeaderData)Assert.Single(new FolderServiceClient().GetFolderEntitySummaries(session, folderId)).EntityData.OutputValue;

            new CommonActionServiceClient().DeleteMultiEntityAction(session, new[] { new EntityAction { EntityId = header.Id, EntityTypeName = header.TypeName, EntityFolderId = folderId } });
            // The report tree of the same folder must no longer list the report by its id.
            Assert.DoesNotContain(new TorveNor.Design.Report.Service.ReportViewServiceClient().GetFolderReportsForTree(session, folderId), n => n.ReportId == report.ReportId);
        }
    }
}
