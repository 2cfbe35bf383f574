using System;
using System.IO;
using System.Reflection;
using RenroNix;
using Tests.Server;
using TorveNor;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.ServiceManagement;
using TorveNor.ServiceLayer.Utilities;
using Xunit;
using Xunit.Sdk;
using ZenreLia.Utilities;

namespace Tests
{
    /// <summary>
    /// The server side the tests of the "Server" collection share, set up once: the control instance's settings, its first
    /// account, the core services hosted on one port and the services' clients pointed at them. Before each test of the
    /// collection it is put back as it was, since tests change the instance settings or close the hosted services.
    /// Needs the local PostgreSQL of scripts/start-db.sh.
    /// </summary>
    public class ServerFixture
    {
        static readonly int port = HostJobsTests.FreePort();
        static readonly int activationPort = HostJobsTests.FreePort();
        static readonly InstanceParameters control = new InstanceParameters(Settings.GetSettings().DefaultInstanceName, ".", Settings.GetSettings().GetDatabaseConnectionString(),
            InstanceType.ControlInstance, null, new EndPointDefinition[0], Settings.GetSettings().VirtualDirectoryName, -1);

        public ServerFixture()
        {
            Restore();
        }

        /// <summary>The portal's folder as the application's (what ASP.NET's host sets): System.Web reads its Web.config and views there.</summary>
        internal static void UsePortalFolder()
        {
            AppDomain.CurrentDomain.SetData(".appPath", Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../007_ZalvoVia/")));
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".hostingVirtualPath", "/");
            AppDomain.CurrentDomain.SetData(".hostingInstallDir", Path.GetDirectoryName(typeof(object).Assembly.Location));
        }

        internal static void Restore()
        {
            Settings s = Settings.GetSettings();
            s.HttpEndpointPort = port;
            s.ActivationServicePort = activationPort; // not the server's: a control instance the tests start opens that one
            ActivationService.Close(); // each instance's boot (RunInitializableClasses) opens it
            TorveNor.ServiceLayer.Services.ServerManagement.ControlInstanceCommunicationService.Close(); // and this one in a control instance
            Settings.InstanceSettings = control;
            if (WCFServiceManager.GetInstance().GetServiceUrl(typeof(IAccountService).FullName, BindingType.NetHTTP) == null)
            {
                new HostCoreServices().Initialize();
                new EnsureDefaultAccount().Initialize();
                SystemFolders.CheckAndInitialize();
            }
            ServiceClientFactory.Setup(string.Format("http://localhost:{0}/{1}/{2}/API/ServiceFetcher", port, s.VirtualDirectoryName, s.DefaultInstanceName), BindingType.NetHTTP);
            ServiceClientFactory.GetInstance();
        }
    }

    [CollectionDefinition("Server"), ServerCollection.Restore]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
        public class RestoreAttribute : BeforeAfterTestAttribute
        {
            public override void Before(MethodInfo methodUnderTest) { ServerFixture.Restore(); }
        }
    }
}
