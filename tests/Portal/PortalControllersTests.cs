using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.Portal;
using TorveNor.ServiceLayer.Services.ServiceInformation;
using TorveNor.ServiceLayer.Services.Theme;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities.Profiler;
using TorveNor.Utilities.Profiler.Control;
using Xunit;
using ZalvoVia.Mvc.Host.Areas.Profiler.Controllers;
using ZalvoVia.Mvc.Host.Controllers;
using ZalvoVia.Mvc.Host.Models.Search;
using ZalvoVia.MVC.Host.Controllers;
using ZalvoVia.Security.Security;

namespace Tests.Portal
{
    /// <summary>
    /// The portal's controllers as MVC calls them: a request of the logged-in default administrator, the action run,
    /// its result read. Services are the core's, hosted as the server hosts them (PostgreSQL of scripts/start-db.sh).
    /// </summary>
    public class PortalControllersTests
    {
        static readonly SessionUserContext session;

        /// <summary>Each test: the services hosted again if a test closed them.</summary>
        public PortalControllersTests()
        {
            Tests.Report.ReportViewServiceTests.HostCoreServices();
        }

        static PortalControllersTests()
        {
            ServerFixture.UsePortalFolder();
            Tests.Report.ReportViewServiceTests.HostCoreServices();
            session = new AccountServiceClient().LoginUser(new PasswordCredentialsUserContext() { UserID = Settings.GetSettings().DefaultAccountEmailAddress, Password = RenroNix.EnsureDefaultAccount.DEFAULT_ACCOUNT_PASSWORD });
        }

        internal static T Request<T>(T controller, string path, string query = "") where T : Controller
        {
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost" + path, query), new HttpResponse(new StringWriter()));
            System.Web.SessionState.SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, new System.Web.SessionState.HttpSessionStateContainer("s",
                new System.Web.SessionState.SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, System.Web.SessionState.SessionStateMode.InProc, false));
            HttpContext.Current.User = new DecisionsPrincipal(new DecisionsIdentity(Settings.GetSettings().DefaultInstanceName, session.SessionValue, session, true));
            controller.ControllerContext = new ControllerContext(new HttpContextWrapper(HttpContext.Current), new RouteData(), controller);
            return controller;
        }

        [Fact]
        public void ThemeCssAndLogo()
        {
            ThemeServiceClient themes = new ThemeServiceClient();
            Assert.Contains(ThemeService.DEFAULT_THEME_NAME, themes.GetThemeNames(session));
            themes.GenerateCssFromTheme("Tests", ".page { color: #333; }");
            PortalSettings settings = PortalSettingsService.Instance.GetPortalSettings();
            settings.Logo = new byte[] { 137, 80, 78, 71 };
            new ORM<PortalSettings>().Store(settings);
            ZalvoVia.Mvc.Host.Helpers.ServerCache.Remove(ZalvoVia.Mvc.Host.Helpers.ServerCache.PORTAL_SETTING_KEY); // read and cached by an earlier test's report rows

            ThemeController controller = Request(new ThemeController(), "/Theme/Css");
            controller.Request.Cookies.Add(new HttpCookie("themename", "Tests"));
            ContentResult css = (ContentResult)controller.Css();
            Assert.Equal(".page { color: #333; }", css.Content);
            Assert.Equal("text/css", css.ContentType);

            FileContentResult logo = (FileContentResult)Request(new ThemeController(), "/Theme/GetLogoOrReturnDefaultPath").GetLogoOrReturnDefaultPath();
            Assert.Equal(settings.Logo, logo.FileContents);
        }

        [Fact]
        public void SearchSuggestsFoldersByPath()
        {
            JsonResult result = (JsonResult)Request(new SearchController(), "/Search/GetSuggestions").GetSuggestions("/pub");
            EntitySearchSuggestionModel folder = ((System.Collections.Generic.List<EntitySearchSuggestionModel>)result.Data).Single(s => s.EntityName == "Public");
            Assert.Equal("PublicFolder", folder.FolderId);
        }

        [Fact]
        public void ServiceHelpListsAServicesMethods()
        {
            ViewResult view = (ViewResult)Request(new ServiceHelpController(), "/ServiceHelp/MethodInfos").MethodInfos("AccountService");
            Assert.Contains("LoginUser", ((DecisionsServiceInfo)view.Model).MethodNames);
        }

        [Fact]
        public void ProfilerPageOfAStoredSession()
        {
            string id = Guid.NewGuid().ToString();
            DateTime start = new DateTime(2026, 3, 1, 9, 0, 0);
            ProfileSessionService.Instance.SaveProfileSession(new ProfileSession() { Id = id, Name = "Boot",
                Processor = { new ProcessorUsage() { When = start, Value = 10 }, new ProcessorUsage() { When = start.AddSeconds(30), Value = 40 } } });

            ProfileController controller = Request(new ProfileController(), "/Profiler/Profile/Index", "profileSessionID=" + id);
            ViewResult view = (ViewResult)controller.Index();
            Assert.Equal("Boot", view.ViewBag.Title);
            Assert.Equal("2026,2,1,9,0,30", view.ViewBag.end);
        }

        [Fact]
        public void IntegrationShowsAStoredFlowsFormStep()
        {
            string flowId = FormTests.StoreFlow(out string formId, out Guid boxId);
            ViewResult view = (ViewResult)Request(new IntegrationController(), "/Integration/ExternalFormIntegrationDetail").ExternalFormIntegrationDetail(flowId, "ask");
            Assert.Equal("Greeting form", ((TorveNor.ServiceLayer.Services.ConfigurationStorage.ExternalFormStepInfo)view.Model).StepName);
        }
    }
}
