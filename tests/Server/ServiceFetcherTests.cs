/*
 * Boots the HostSHMServices step as the control instance and queries its ServiceFetcher over HTTP.
 * The test checks the web library list, a library's contents, and the URL where another service is
 * published. It creates a library file and its WebLibrary row, and gives the instance a single
 * endpoint on a free port. In finally it removes the file, the row and every hosted service.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using RenroNix;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ServiceManagement;
using TorveNor.ServiceLayer.Utilities;
using Xunit;
using ZenreLia.Utilities;

namespace Tests.Server
{
    /// <summary>Needs the local PostgreSQL of scripts/start-db.sh.</summary>
    [Collection("Server")]
    public class ServiceFetcherTests
    {
        [Fact]
        public void TheServiceFetcherAnswersWithItsDllListsAndUrls()
        {
            // A free port keeps the endpoint clear of other servers, and endPoint.GetUrl builds
            // the fetcher's address on it.
            var endPoint = new BasicHTTPEndPointDefinition { Port = HostJobsTests.FreePort() };
            Settings.InstanceSettings = new InstanceParameters("Tests.CONTROLINSTANCE", Path.GetTempPath(), Settings.GetSettings().GetDatabaseConnectionString(), InstanceType.ControlInstance, null, new EndPointDefinition[] { endPoint }, "decisions", -1);
            // A Guid file name keeps this library apart from others in the shared WebHostFiles
            // folder.
            string name = Guid.NewGuid().ToString("N") + ".dll";
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lib", "WebHostFiles", name);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "library");
            var library = new WebLibrary { FileName = name };
            new ORM<WebLibrary>().Store(library);
            var factory = new ChannelFactory<IServiceFetcher>(new BasicHttpBinding(), endPoint.GetUrl("ServiceFetcher"));
            try
            {
                // The step as the control instance's boot runs it (BaseInstance gives it the instance's type).
                HostSHMServices step = new HostSHMServices { InstanceType = InstanceType.ControlInstance };
                // The step must list the control instance among its Environments.
                Assert.Contains(InitializableHost.ControlInstance, step.Environments);
                step.Initialize();
                IServiceFetcher fetcher = factory.CreateChannel();

                // The expected length of 7 is the byte count of the ASCII text written above.
                Assert.Contains(fetcher.GetDLLList(InstallType.WebLibrary), f => f.FileName == name && f.Length == 7);
                Assert.Equal("library", System.Text.Encoding.ASCII.GetString(fetcher.GetDLL(name, InstallType.WebLibrary).Contents));
                // The URL is built from the requested host name, the endpoint's port, the virtual
                // directory and the instance name, followed by API and the service's name.
                Assert.Equal("http://localhost:" + endPoint.Port + "/decisions/Tests.CONTROLINSTANCE/API/ServiceHostManager",
                    fetcher.GetServiceUrl(typeof(IServiceHostManager).FullName, "localhost", BindingType.NetHTTP));
            }
            finally
            {
                // Abort ends the factory without the graceful close, which could throw on a
                // faulted channel and skip the rest of the cleanup.
                factory.Abort();
                WCFServiceManager.GetInstance().UnRegisterAll(false, true);
                new ORM<WebLibrary>().Delete(library);
                File.Delete(file);
            }
        }
    }
}
