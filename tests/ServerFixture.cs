using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.SessionState;
using RenroNix;
using Tests.Server;
using TorveNor;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.ServiceManagement;
using TorveNor.ServiceLayer.Utilities;
using Xunit;
using Xunit.Sdk;
using ZalvoVia.Security.Security;
using ZenreLia.Utilities;

namespace Tests
{
    /// <summary>
    /// The server side the tests of the "Server" collection share, set up once: the control instance's settings, its first
    /// account, the core services hosted on one port and the services' clients pointed at them. Before each test of the
    /// collection it is put back as it was, since tests change the instance settings or close the hosted services.
    /// Needs the local PostgreSQL of scripts/start-db.sh.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        static readonly int port = HostJobsTests.FreePort();
        static readonly int activationPort = HostJobsTests.FreePort();
        static readonly InstanceParameters control = new InstanceParameters(Settings.GetSettings().DefaultInstanceName, ".", Settings.GetSettings().GetDatabaseConnectionString(),
            InstanceType.ControlInstance, null, new EndPointDefinition[0], Settings.GetSettings().VirtualDirectoryName, -1);

        /// <summary>The portal's ThemeData folder, where the tests' portal and the theme service write stylesheets.</summary>
        static readonly string themes = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../ZalvoVia/ThemeData"));

        /// <summary>ThemeData's stylesheets as the tests found them (null: no folder).</summary>
        readonly Dictionary<string, byte[]> themeFiles = Directory.Exists(themes) ? Directory.GetFiles(themes).ToDictionary(f => f, File.ReadAllBytes) : null;

        public ServerFixture()
        {
            Restore();
        }

        /// <summary>The portal's ThemeData put back as the tests found it: the stylesheets they wrote removed, those they changed written again.</summary>
        public void Dispose()
        {
            if (themeFiles == null)
            {
                if (Directory.Exists(themes)) Directory.Delete(themes, true);
                return;
            }
            foreach (string file in Directory.GetFiles(themes).Where(f => !themeFiles.ContainsKey(f))) File.Delete(file);
            foreach (KeyValuePair<string, byte[]> file in themeFiles) File.WriteAllBytes(file.Key, file.Value);
        }

        /// <summary>The portal's folder as the application's (what ASP.NET's host sets): System.Web reads its Web.config and views there.</summary>
        internal static void UsePortalFolder()
        {
            AppDomain.CurrentDomain.SetData(".appPath", Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../ZalvoVia/")));
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".hostingVirtualPath", "/");
            AppDomain.CurrentDomain.SetData(".hostingInstallDir", Path.GetDirectoryName(typeof(object).Assembly.Location));
            AppDomain.CurrentDomain.SetData(".:!MonoAspNetHostedApp!:.", "yes"); // so Mono's configuration reads the Web.config there
        }

        /// <summary>A new session of the default administrator, the services hosted first (again if a test closed them).</summary>
        internal static SessionUserContext Login()
        {
            Restore();
            return new AccountServiceClient().LoginUser(new PasswordCredentialsUserContext() { UserID = Settings.GetSettings().DefaultAccountEmailAddress, Password = EnsureDefaultAccount.DEFAULT_ACCOUNT_PASSWORD });
        }

        internal static HttpSessionStateContainer NewSession()
        {
            return new HttpSessionStateContainer("s", new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
        }

        /// <summary>
        /// The controller as MVC gives it a request of the user at the path: in the browser's session given (else a new one), the
        /// portal's folder the application's, its Server mapping virtual paths there and its application path the root (no ASP.NET host here).
        /// </summary>
        internal static T Request<T>(T controller, SessionUserContext user, string path, string query = "", HttpSessionStateContainer browserSession = null) where T : Controller
        {
            UsePortalFolder();
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost" + path, query), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, browserSession ?? NewSession());
            HttpContext.Current.User = new DecisionsPrincipal(new DecisionsIdentity(Settings.GetSettings().DefaultInstanceName, user.SessionValue, user, true));
            controller.ControllerContext = new ControllerContext(new PortalContext(HttpContext.Current), new RouteData(), controller);
            controller.Url = new UrlHelper(controller.ControllerContext.RequestContext);
            return controller;
        }

        class PortalContext : HttpContextWrapper
        {
            readonly HttpContext context;
            public PortalContext(HttpContext context) : base(context) { this.context = context; }
            public override HttpServerUtilityBase Server { get { return new MappedServer(context.Server); } }
            public override HttpRequestBase Request { get { return new RootedRequest(context.Request); } }
        }

        class MappedServer : HttpServerUtilityWrapper
        {
            public MappedServer(HttpServerUtility server) : base(server) { }
            public override string MapPath(string path) { return Path.Combine((string)AppDomain.CurrentDomain.GetData(".appPath"), path.TrimStart('~', '/')); }
        }

        class RootedRequest : HttpRequestWrapper
        {
            public RootedRequest(HttpRequest request) : base(request) { }
            public override string ApplicationPath { get { return "/"; } }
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
