/*
 * Runs the system-folder step twice as a host, checking that it creates the system folders and
 * moves a misplaced one back. Between runs the accounts folder is saved under the integrations
 * folder; the second run must return it to System/Accounts, and the JSON data structures folder
 * must sit at its designer path.
 */
using RenroNix;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;
using Xunit;

namespace Tests.Server
{
    /// <summary>Needs the local PostgreSQL of scripts/start-db.sh.</summary>
    [Collection("Server")]
    public class FoldersTests
    {
        [Fact]
        public void SystemFoldersArePreparedAndAMovedOneIsPutBack()
        {
            Settings.InstanceSettings = new InstanceParameters("Tests.HOSTINSTANCE", ".", Settings.GetSettings().GetDatabaseConnectionString(), InstanceType.Host, null, null, null, -1);
            new CheckAndEnforceSystemFolders().Initialize();
            Folder accounts = FolderService.Instance.GetByID(new SystemUserContext(), "ACCOUNTS FOLDER");
            accounts.EntityFolderID = "INTEGRATIONS FOLDER";
            FolderService.Instance.Save(new SystemUserContext(), accounts);

            new CheckAndEnforceSystemFolders().Initialize();

            Assert.Equal("JSON DATA STRUCTURES FOLDER", FolderService.Instance.GetFolderByPath(new SystemUserContext(), "System/Designers/Data Structures/Json Data Structures").FolderID);
            Assert.Equal("ACCOUNTS FOLDER", FolderService.Instance.GetFolderByPath(new SystemUserContext(), "System/Accounts").FolderID);
        }
    }
}
