/*
 * Runs the database and module boot steps on a new database each time, through
 * EnforceDBExistsTests.OnNewDatabase, which gives each test its own folder. One test checks that
 * installation scripts run in dependency order and only once. Another takes a pending .decobj file
 * through the import steps to a stored Folder. The module tests build a server folder with
 * InServerFolder and Package, then run the unpack, import, services-library and structure-import
 * steps as the host or control instance. The last test stores a ServiceRegistration and calls the
 * service the loader hosts from it.
 */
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
using TorveNor.Utilities;
using TorveNor.Utilities.ImportExport;
using Xunit;
using ZenreLia.Utilities;

namespace Tests.Server
{
    /// <summary>The SQL installation, the pending objects and the module import, each on a new database. Needs the local PostgreSQL of scripts/start-db.sh.</summary>
    [Collection("Server")]
    public class ImportTests
    {
        [Fact]
        public void StartOnAnEmptyDatabaseInstallsItsSqlInDependencyOrderOnce()
        {
            EnforceDBExistsTests.OnNewDatabase(dir =>
            {
                // The scripts are written into a ServerSQL folder under the test's directory, and
                // SqlInstallationScripts is pointed at that folder.
                string sql = Directory.CreateDirectory(Path.Combine(dir, "ServerSQL")).FullName;
                // In name order the insert would run before its table exists. Dependencies.xml
                // declares that 1_fill.sql depends on 2_create.sql, so the step has to run
                // 2_create.sql first.
                File.WriteAllText(Path.Combine(sql, "1_fill.sql"), "INSERT INTO install_test VALUES (1)");
                File.WriteAllText(Path.Combine(sql, "2_create.sql"), "CREATE TABLE install_test (id integer)");
                File.WriteAllText(Path.Combine(sql, "Dependencies.xml"), "<Dependencies><FileDependency FileName=\"1_fill.sql\"><DependsOn><string>2_create.sql</string></DependsOn></FileDependency></Dependencies>");
                // SqlInstallationScripts is process-wide, so the previous value is put back in
                // finally.
                string before = Settings.GetSettings().SqlInstallationScripts;
                Settings.GetSettings().SqlInstallationScripts = sql;
                try
                {
                    new EnforceDBExists().Initialize();
                    new ExecuteDatabaseInstallationQueries().Initialize();
                    // The second run must skip scripts already installed. Rerunning them would
                    // fail on CREATE TABLE for the existing table, and a second insert would make
                    // the UPDATE below report 2 rows.
                    new ExecuteDatabaseInstallationQueries().Initialize();
                }
                finally
                {
                    Settings.GetSettings().SqlInstallationScripts = before;
                }
                // RunCommand returns the number of affected rows. Exactly 1 shows that the table
                // exists and the insert ran once.
                Assert.Equal(1, new DynamicORM().RunCommand(new SqlStatementQuery("UPDATE install_test SET id = 2")));
            });
        }

        [Fact]
        public void PendingObjectIsImportedAndItsFileRemoved()
        {
            EnforceDBExistsTests.OnNewDatabase(dir =>
            {
                new EnforceDBExists().Initialize();
                // The serialized folder is written into the local temp import directory, which
                // ImportPendingObject reads.
                DirectoryInfo pending = EntitySerializer.GetLocalTempImportDirectory();
                Folder folder = new Folder("PENDING FOLDER", "Pending", null) { EntityDescription = "sent from another server" };
                File.WriteAllBytes(Path.Combine(pending.FullName, "pending.decobj"), EntitySerializer.Serialize(new EntityExportDescription(), new[] { folder }));

                // The three steps run in boot order. Only their combined result is checked: the
                // folder stored with its description, and the pending file gone.
                new ImportPendingObject().Initialize();
                new ProcessImportedObjects().Initialize();
                new RunImportComplete().Initialize();

                Assert.Equal("sent from another server", new ORM<Folder>().Fetch("PENDING FOLDER").EntityDescription);
                Assert.Empty(pending.GetFiles());
            });
        }

        /// <summary>The server's own module steps in a server folder made here (Modules beside it), as the host and control instance run them.</summary>
        static void InServerFolder(Action<string> test)
        {
            // Each call gets a new database and folder. The current directory moves to that folder
            // because the module steps look for Modules beside it, and it is restored even when
            // the test throws.
            EnforceDBExistsTests.OnNewDatabase(dir =>
            {
                new EnforceDBExists().Initialize();
                string current = Environment.CurrentDirectory;
                Environment.CurrentDirectory = dir;
                try { test(Directory.CreateDirectory(Path.Combine(dir, "Modules")).FullName); }
                finally { Environment.CurrentDirectory = current; }
            });
        }

        /// <summary>
        /// This writes name.zip holding only a Module.xml with the given name and version. The old
        /// zip is deleted first because ZipFile.Open in Create mode throws when the file already
        /// exists.
        /// </summary>
        static void Package(string modules, string name, string version)
        {
            string zip = Path.Combine(modules, name + ".zip");
            File.Delete(zip);
            using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
                using (StreamWriter writer = new StreamWriter(archive.CreateEntry("Module.xml").Open()))
                    writer.Write("<Module><Name>" + name + "</Name><Version>" + version + "</Version></Module>");
        }

        /// <summary>
        /// This reads the version that the import recorded as ModuleInstallation extension data on
        /// the module's folder.
        /// </summary>
        static string Version(string module) => ModuleInstallationService.GetModuleFolder(module).GetExtensionData<ModuleInstallation>().Version;

        [Fact]
        public void ModulesAreUnpackedAndImportedOnceAndAgainWhenTheirPackageChanges()
        {
            // A package's import hosts the services for its install scripts (InitializationHelper.TurnOn), as in the host
            // instance, where none is hosted yet; the services the tests share are hosted again after.
            WCFServiceManager.GetInstance().UnRegisterAll(false, true);
            try
            {
                InServerFolder(modules =>
                {
                    new LoadLicensingEngine().Initialize(); // no Licensing.dll: the default policy
                    Package(modules, "Decisions.Core", "1.0");
                    Package(modules, "Decisions.Hosting", "1.0");
                    // This local module has no package, only a CLIDlls folder whose Actions.dll
                    // should be registered as a CliLibrary.
                    File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(modules, "Decisions.Local", "CLIDlls")).FullName, "Actions.dll"), "actions");
                    // One boot pass first unpacks the zips into module folders, then imports them
                    // as the host instance does. The test runs it twice.
                    Action start = () => { new UnpackModules().Initialize(); new ImportModules { InstanceType = InstanceType.Host }.Initialize(); };

                    start();
                    Assert.Equal("1.0", Version("Decisions.Core"));
                    // The only CLI dll is the local module's, so exactly one CliLibrary row
                    // exists.
                    Assert.Equal("Decisions.Local", Assert.Single(new ORM<CliLibrary>().Fetch()).ModuleName);

                    // The unpacked Module.xml of Core is edited while its zip stays as it was.
                    // After the second pass its version is still 1.0, so only a changed package
                    // triggers an import.
                    File.WriteAllText(Path.Combine(modules, "Decisions.Core", "Module.xml"), "<Module><Version>read again</Version></Module>");
                    Package(modules, "Decisions.Hosting", "1.1");
                    // The repacked zip is dated a minute ahead, so its write time is later than
                    // the first pass even when both fall within the same clock tick.
                    File.SetLastWriteTime(Path.Combine(modules, "Decisions.Hosting.zip"), DateTime.Now.AddMinutes(1));
                    start();
                    Assert.Equal("1.0", Version("Decisions.Core"));
                    // Only the changed package is imported again, and its new version is recorded.
                    Assert.Equal("1.1", Version("Decisions.Hosting"));
                });
            }
            finally { ServerFixture.Restore(); }
        }

        [Fact]
        public void TheControlInstanceLoadsTheModulesServiceLibraries()
        {
            InServerFolder(modules =>
            {
                // The source sits in a code folder beside Modules, so the module's ServicesDlls
                // holds only the compiled dll.
                string code = Directory.CreateDirectory(Path.Combine(modules, "..", "code")).FullName;
                File.WriteAllText(Path.Combine(code, "Step.cs"), "namespace TestModule { public class TestModuleStep { } }");
                string services = Directory.CreateDirectory(Path.Combine(modules, "Test.Module", "ServicesDlls")).FullName;
                // Step.cs is compiled into TestModule.dll for .NET, referencing only System.dll.
                CodeCompiler.CompileFromDirectory(code, Path.Combine(services, "TestModule.dll"), false, TargetFramework.DotNet, new[] { "System.dll" });

                // Loading the control instance's services libraries must make the compiled type
                // findable by its full name.
                new LoadServicesLibraries { InstanceType = InstanceType.ControlInstance }.Initialize();

                Assert.NotNull(TypeUtilities.FindTypeByFullName("TestModule.TestModuleStep"));
            });
        }

        [Fact]
        public void StructuresAModuleAndTheLocalModuleShipAreImportedAndARestartAsked()
        {
            InServerFolder(modules =>
            {
                // The same structure-import export is shipped both by an ordinary module and by
                // the local module, so one pass covers both.
                foreach (string module in new[] { "Test.Module", "Decisions.Local" })
                {
                    string objects = Directory.CreateDirectory(Path.Combine(modules, module, "ImportedObjects")).FullName;
                    File.WriteAllBytes(Path.Combine(objects, "folder.decobj"), EntitySerializer.Serialize(new EntityExportDescription { StructureImport = true },
                        new[] { new Folder(module + " FOLDER", "Shipped", null) { EntityDescription = "shipped by " + module } }));
                }
                StructureImport step = new StructureImport { InstanceType = InstanceType.ControlInstance };

                step.Initialize();

                Assert.Equal("shipped by Test.Module", new ORM<Folder>().Fetch("Test.Module FOLDER").EntityDescription);
                Assert.Equal("shipped by Decisions.Local", new ORM<Folder>().Fetch("Decisions.Local FOLDER").EntityDescription);
                // Importing the structures must leave the step reporting NeedsRestart.
                Assert.True(step.NeedsRestart);
            });
        }
    
        [Fact]
        public void InstalledServiceIsHostedFromItsRegistration()
        {
            EnforceDBExistsTests.OnNewDatabase(dir =>
            {
                // This is a host instance on the new database's folder and connection string, with
                // a virtual directory so the hosted URL gets a path.
                Settings.InstanceSettings = new InstanceParameters("Tests.HOSTINSTANCE", dir, Settings.InstanceSettings.DatabaseConnectString, InstanceType.Host, null, null, "decisions", -1);
                // HttpEndpointPort is nullable and process-wide. It is saved here and put back
                // once hosting is done.
                int? port = Settings.GetSettings().HttpEndpointPort;
                Settings.GetSettings().HttpEndpointPort = 18112;
                new EnforceDBExists().Initialize();
                // The registration names the implementation and interface types by full name.
                // RegisterServiceLoader and HostInstalledServices host what the database lists.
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

                // The URL is looked up by interface name from WCFServiceManager rather than built
                // by hand. Ping over BasicHttpBinding must then return true.
                string url = WCFServiceManager.GetInstance().GetServiceUrl(typeof(IPingService).FullName, BindingType.NetHTTP);
                Assert.True(ChannelFactory<IPingService>.CreateChannel(new BasicHttpBinding(), new EndpointAddress(url)).Ping());
            });
        }
    }
}
