/*
 * Runs single folder boot steps directly, outside the boot engine, against the database, and
 * checks the folder tree they leave. The constructor sets the instance settings as a host with the
 * database connection before every test, since xUnit builds a new instance per test. Tests create
 * their own folders with fixed ids through EnsureFolder and delete them at the end.
 */
using System.Linq;
using RenroNix;
using RenroNix.BootInitializers;
using Scripting;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;
using Xunit;

namespace Tests.Server
{
    /// <summary>Needs the local PostgreSQL of scripts/start-db.sh.</summary>
    [Collection("Server")]
    public class BootStepsTests
    {
        public BootStepsTests()
        {
            Settings.InstanceSettings = new InstanceParameters("Tests.HOSTINSTANCE", ".", Settings.GetSettings().GetDatabaseConnectionString(), InstanceType.Host, null, null, null, -1);
        }

        [Fact]
        public void FolderFullPathsFollowARenamedParent()
        {
            var context = new SystemUserContext();
            Folder parent = FolderService.Instance.EnsureFolder("BOOTSTEPS PARENT", "Old Name", null);
            Folder child = FolderService.Instance.EnsureFolder("BOOTSTEPS CHILD", "Child", parent.FolderID);
            parent.EntityName = "New Name";
            // Stored through the ORM directly, so the child's stored full path still shows the old
            // name until UpdateFolderFullPath recomputes it.
            new ORM<Folder>().Store(parent);

            new UpdateFolderFullPath().Initialize();

            Assert.Equal("New Name/Child", FolderService.Instance.GetByID(context, child.FolderID).FullPath);
            FolderService.Instance.DeleteFolder(context, parent.FolderID, false);
        }

        [Fact]
        public void FoldersOfTheFirstStartFollowTheirParents()
        {
            var context = new SystemUserContext();
            // Both folders are removed first so the steps below must recreate them rather than
            // find them.
            FolderService.Instance.DeleteFolder(context, "INTEGRATIONS FOLDER", false);
            FolderService.Instance.DeleteFolder(context, "HOSTING FOLDER", false);
            IBootInitializable[] steps = { new CheckAndEnforceSystemFolders(), new EnsureHostingFolderExists() };
            // as the boot runs them: the control instance's steps (Code Scripts by its initializable classes), then the host's after its Start Control Instance
            foreach (IBootInitializable step in steps.Where(s => s.Environments.Contains(InitializableHost.ControlInstance))) step.Initialize();
            new ScriptFolder().Initialize();
            foreach (IBootInitializable step in steps.Where(s => s.Environments.Contains(InitializableHost.ServerHost))) step.Initialize();

            // Each expected path is read from the folder's stored full path, so the steps must
            // also set the paths of the folders they made.
            Assert.Equal("System/Integrations/Code Scripts", FolderService.Instance.GetByID(context, "SCRIPTS_FOLDER_ID").FullPath);
            Assert.Equal("System/Hosting/Servers", FolderService.Instance.GetByID(context, "SERVERS FOLDER").FullPath);
        }

        [Fact]
        public void OnlyEmptyJsonStructureFoldersAreDeleted()
        {
            var context = new SystemUserContext();
            // The JSON data structures folder must exist before the test folders are placed under
            // it.
            SystemFolders.CheckAndInitialize();
            FolderService.Instance.EnsureFolder("BOOTSTEPS EMPTY", "Empty", "JSON DATA STRUCTURES FOLDER");
            FolderService.Instance.EnsureFolder("BOOTSTEPS FULL", "Full", "JSON DATA STRUCTURES FOLDER");
            // A child folder makes Full non-empty, so the cleanup must keep it while deleting
            // Empty.
            FolderService.Instance.EnsureFolder("BOOTSTEPS INSIDE", "Inside", "BOOTSTEPS FULL");

            new CleanupJSONDataStructureFolders().Initialize();

            Assert.Null(FolderService.Instance.GetByID(context, "BOOTSTEPS EMPTY"));
            Assert.NotNull(FolderService.Instance.GetByID(context, "BOOTSTEPS FULL"));
            FolderService.Instance.DeleteFolder(context, "BOOTSTEPS FULL", false);
        }

        [Fact]
        public void AHostedServerWithoutAHostingServerDoesNotStart()
        {
            Settings settings = Settings.GetSettings();
            // The shared settings' server type is saved and restored in finally, so later tests
            // see the original value even when the assertion fails.
            ServerType before = settings.ServerType;
            settings.ServerType = ServerType.Hosted;
            try
            {
                // A hosted server type with no base URL for the hosting configuration server; the
                // error message names the missing setting.
                Assert.Contains("no HostingConfigurationServerBaseURL", Assert.Throws<System.Exception>(() => new HostingGetParametersBootStep().Initialize()).Message);
            }
            finally { settings.ServerType = before; }
        }
    }
}
