/*
 * Runs UpdateWebHost and checks how it lays out a portal folder. Web libraries go into Bin. A web
 * pages zip is unpacked into a folder named after the zip, with its dlls moved into Bin. The
 * instance's known types are copied under Instances. The portal location comes from the
 * WebHostLocalPath registry value, which the test sets and afterwards restores or removes. Every
 * row, file and folder the test creates is deleted in finally.
 */
using System;
using System.IO;
using System.IO.Compression;
using Microsoft.Win32;
using RenroNix;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ServiceManagement;
using TorveNor.ServiceLayer.Utilities;
using Xunit;

namespace Tests.Server
{
    /// <summary>Needs the local PostgreSQL of scripts/start-db.sh; writes the web host's key in Mono's registry.</summary>
    [Collection("Server")]
    public class WebHostTests
    {
        [Fact]
        public void ThePortalFolderReceivesItsDeployment()
        {
            // One Guid names the portal folder, the library and the pages zip, so repeated runs
            // never collide.
            string name = Guid.NewGuid().ToString("N");
            string portal = Path.Combine(Path.GetTempPath(), "rnx-portal-" + name);
            string lib = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lib");
            // The instance folder sits inside the portal folder, so deleting the portal at the end
            // removes it too.
            Settings.InstanceSettings = new InstanceParameters("Tests.CONTROLINSTANCE", Path.Combine(portal, "instance"), Settings.GetSettings().GetDatabaseConnectionString(), InstanceType.ControlInstance, null, null, null, -1);
            Directory.CreateDirectory(Path.Combine(portal, "Bin"));
            Directory.CreateDirectory(Path.Combine(lib, "WebHostFiles"));
            Directory.CreateDirectory(Path.Combine(lib, "WebPages"));
            // The known types folder is derived from the instance settings set just above.
            Directory.CreateDirectory(Settings.InstanceSettings.DynamicKnownTypesForDotNet);
            File.WriteAllText(Path.Combine(lib, "WebHostFiles", name + ".dll"), "library");
            File.WriteAllText(Path.Combine(Settings.InstanceSettings.DynamicKnownTypesForDotNet, "types.xml"), "<types/>");
            using (ZipArchive zip = ZipFile.Open(Path.Combine(lib, "WebPages", name + ".zip"), ZipArchiveMode.Create))
            {
                using (var writer = new StreamWriter(zip.CreateEntry("page.html").Open())) writer.Write("<html/>");
                // A dll inside the pages zip has to end up in Bin rather than beside the page, as
                // the asserts below check.
                using (var writer = new StreamWriter(zip.CreateEntry("pages.dll").Open())) writer.Write("dll");
            }
            var library = new WebLibrary { FileName = name + ".dll" };
            var pages = new WebPagesFile { FileName = name + ".zip" };
            new ORM<WebLibrary>().Store(library);
            new ORM<WebPagesFile>().Store(pages);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Decisions\\Web Host"))
            {
                // The previous value, or null, is kept so that finally can restore it or delete
                // the value the test added.
                object before = key.GetValue("WebHostLocalPath");
                key.SetValue("WebHostLocalPath", portal);
                try
                {
                    // The step runs as WebUserMode while the settings describe the control
                    // instance, and the known types still go under the settings' instance name.
                    new UpdateWebHost { InstanceType = InstanceType.WebUserMode }.Initialize();

                    Assert.True(File.Exists(Path.Combine(portal, "Bin", name + ".dll")));
                    Assert.True(File.Exists(Path.Combine(portal, name, "page.html")));
                    Assert.False(File.Exists(Path.Combine(portal, name, "pages.dll")));
                    Assert.True(File.Exists(Path.Combine(portal, "Bin", "pages.dll")));
                    Assert.True(File.Exists(Path.Combine(portal, "Instances", "Tests.CONTROLINSTANCE", "KnownTypes", "types.xml")));
                }
                finally
                {
                    if (before != null) key.SetValue("WebHostLocalPath", before); else key.DeleteValue("WebHostLocalPath");
                    new ORM<WebLibrary>().Delete(library);
                    new ORM<WebPagesFile>().Delete(pages);
                    File.Delete(Path.Combine(lib, "WebHostFiles", name + ".dll"));
                    File.Delete(Path.Combine(lib, "WebPages", name + ".zip"));
                    Directory.Delete(portal, true);
                }
            }
        }
    }
}
