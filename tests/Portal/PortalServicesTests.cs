using System.ServiceModel;
using RenroNix;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Accounts;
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
        static readonly string email = Settings.GetSettings().DefaultAccountEmailAddress;

        [Fact]
        public void LogsInByPasswordAndRefusesAWrongOne()
        {
            AccountServiceClient client = new AccountServiceClient();
            SessionUserContext session = client.LoginUser(new PasswordCredentialsUserContext() { UserID = email, Password = EnsureDefaultAccount.DEFAULT_ACCOUNT_PASSWORD });
            client.CheckUserContext(session);
            Assert.Equal(email, client.GetCurrentAccount(session).EmailAddress);

            Assert.ThrowsAny<FaultException>(() => client.CheckUserContext(new PasswordCredentialsUserContext() { UserID = email, Password = "wrong" }));
        }

        [Fact]
        public void HomeFolderTreeOfTheUser()
        {
            SessionUserContext session = ServerFixture.Login();
            FolderServiceClient folders = new FolderServiceClient();

            FolderForTree[] roots = folders.GetMyRootFoldersForTree(session);
            Assert.Contains(roots, f => f.FolderID == SystemFolder.PublicFolder.ToString() && f.NestingLevel == 1);
            Assert.DoesNotContain(roots, f => f.FolderName == email);
            FolderForTree home = folders.GetFolderForTreeByPath(session, "/" + email);
            Assert.Equal(email, home.FolderName);
            Assert.Equal(home.FullPath, folders.GetFolderForTreeById(session, home.FolderID).FullPath);
        }
    }
}
