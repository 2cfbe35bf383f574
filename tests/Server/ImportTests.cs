using System;
using System.IO;
using System.IO.Compression;
using System.ServiceModel;
using RenroNix;
using RenroNix.Modules;
using Tests.Data;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Services.Modules;
using TorveNor.ServiceLayer.Services.Ping;
using TorveNor.ServiceLayer.Services.ServiceManagement;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities.ImportExport;
using Xunit;
using ZenreLia.Utilities;

namespace Tests.Server
{
    /// <summary>The SQL installation, the pending objects and the module import, each on a new database. Needs the local PostgreSQL of scripts/start-db.sh.</summary>
    public class ImportTests
    {
        [Fact]
        public void StartOnAnEmptyDatabaseInstallsItsSqlInDependencyOrderOnce()
        {
            EnforceDBExistsTests.OnNewDatabase(dir =>
            {
                string sql = Directory.CreateDirectory(Path.Combine(dir, "ServerSQL")).FullName;
                File.WriteAllText(Path.Combine(sql, "1_fill.sql"), "INSERT INTO install_test VALUES (1)");
                File.WriteAllText(Path.Combine(sql, "2_create.sql"), "CREATE TABLE install_test (id integer)");
                File.WriteAllText(Path.Combine(sql, "Dependencies.xml"), "<Dependencies><FileDependency FileName=\"1_fill.sql\"><DependsOn><string>2_create.sql</string></DependsOn></FileDependency></Dependencies>");
                string before = Settings.GetSettings().SqlInstallationScripts;
                Settings.GetSettings().SqlInstallationScripts = sql;
                try
                {
                    new EnforceDBExists().Initialize();
                    new ExecuteDatabaseInstallationQueries().Initialize();
                    new ExecuteDatabaseInstallationQueries().Initialize();
                }
                finally
                {
                    Settings.GetSettings().SqlInstallationScripts = before;
                }
                Assert.Equal(1, new DynamicORM().RunCommand(new SqlStatementQuery("UPDATE install_test SET id = 2")));
            });
        }

        [Fact]
        public void PendingObjectIsImportedAndItsFileRemoved()
        {
            EnforceDBExistsTests.OnNewDatabase(dir =>
            {
                new EnforceDBExists().Initialize();
                DirectoryInfo pending = EntitySerializer.GetLocalTempImportDirectory();
                Folder folder = new Folder("PENDING FOLDER", "Pending", null) { EntityDescription = "sent from another server" };
                File.WriteAllBytes(Path.Combine(pending.FullName, "pending.decobj"), EntitySerializer.Serialize(new EntityExportDescription(), new[] { folder }));

                new ImportPendingObject().Initialize();
                new ProcessImportedObjects().Initialize();
                new RunImportComplete().Initialize();

                Assert.Equal("sent from another server", new ORM<Folder>().Fetch("PENDING FOLDER").EntityDescription);
                Assert.Empty(pending.GetFiles());
            });
        }

        [Fact]
        public void ModuleImportIsRefusedByTheDefaultLicencePolicy()
        {
            EnforceDBExistsTests.OnNewDatabase(dir =>
            {
                new EnforceDBExists().Initialize();
                new LoadLicensingEngine().Initialize();
                string current = Environment.CurrentDirectory;
                Environment.CurrentDirectory = dir;
                try
                {
                    Directory.CreateDirectory(Path.Combine(dir, "Modules"));
                    using (ZipArchive zip = ZipFile.Open(Path.Combine(dir, "Modules", "Test.Module.zip"), ZipArchiveMode.Create))
                        using (StreamWriter writer = new StreamWriter(zip.CreateEntry("Module.xml").Open()))
                            writer.Write("<Module><Name>Test.Module</Name><Version>1.0</Version></Module>");
                    ModuleImporter.UnpackModules();

                    Assert.Throws<UnauthorizedAccessException>(() => ModuleImporter.SyncModule("Test.Module"));
                    Assert.False(ModuleInstallationService.GetModuleFolder("Test.Module").GetExtensionData<ModuleInstallation>().IsImported);
                }
                finally
                {
                    Environment.CurrentDirectory = current;
                }
            });
        }
    
        [Fact]
        public void InstalledServiceIsHostedFromItsRegistration()
        {
            EnforceDBExistsTests.OnNewDatabase(dir =>
            {
                Settings.InstanceSettings = new InstanceParameters("Tests.HOSTINSTANCE", dir, Settings.InstanceSettings.DatabaseConnectString, InstanceType.Host, null, null, "decisions", -1);
                int? port = Settings.GetSettings().HttpEndpointPort;
                Settings.GetSettings().HttpEndpointPort = 18112;
                new EnforceDBExists().Initialize();
                new ORM<ServiceRegistration>().Store(new ServiceRegistration() { ServiceName = "PingService", ServiceImplementationName = typeof(PingService).FullName, ServiceInterfaceName = typeof(IPingService).FullName });
                try
                {
                    new RegisterServiceLoader().Initialize();
                    new HostInstalledServices().Initialize();
                }
                finally
                {
                    Settings.GetSettings().HttpEndpointPort = port;
                }

                string url = WCFServiceManager.GetInstance().GetServiceUrl(typeof(IPingService).FullName, BindingType.NetHTTP);
                Assert.True(ChannelFactory<IPingService>.CreateChannel(new BasicHttpBinding(), new EndpointAddress(url)).Ping());
            });
        }
    }
}
