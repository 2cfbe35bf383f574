/*
 * Tests portal controllers other than PageController: theme CSS and logo, colour formatting under
 * another culture, search suggestions, service help, profiler pages and grid data, form
 * integration details, and home pages loaded by two users at once. Each test first seeds state
 * through services, the ORM or files. It then builds a controller with ServerFixture.Request for
 * the shared session, or for a second user, and reads the action's result. The static constructor
 * logs in once, and the instance constructor restores the services before each test.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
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

namespace Tests.Portal
{
    /// <summary>
    /// The portal's controllers as MVC calls them: a request of the logged-in default administrator, the action run,
    /// its result read. Services are the core's, hosted as the server hosts them (PostgreSQL of scripts/start-db.sh).
    /// </summary>
    [Collection("Server")]
    public class PortalControllersTests
    {
        /// <summary>
        /// Set once by the static constructor. It is internal, so other classes in the test
        /// assembly can read it.
        /// </summary>
        internal static readonly SessionUserContext session;

        /// <summary>Each test: the services hosted again if a test closed them.</summary>
        public PortalControllersTests()
        {
            ServerFixture.Restore();
        }

        static PortalControllersTests()
        {
            ServerFixture.UsePortalFolder();
            session = ServerFixture.Login();
        }

        [Fact]
        public void ThemeCssAndLogo()
        {
            ThemeServiceClient themes = new ThemeServiceClient();
            Assert.Contains(ThemeService.DEFAULT_THEME_NAME, themes.GetThemeNames(session));
            // Generates CSS for a theme named "Tests". Css returns exactly this text once a cookie
            // selects that theme.
            themes.GenerateCssFromTheme("Tests", ".page { color: #333; }");
            PortalSettings settings = PortalSettingsService.Instance.GetPortalSettings();
            // A four-byte logo is stored in the portal settings so that the logo action returns it
            // instead of a default path.
            settings.Logo = new byte[] { 137, 80, 78, 71 };
            new ORM<PortalSettings>().Store(settings);
            ZalvoVia.Mvc.Host.Helpers.ServerCache.Remove(ZalvoVia.Mvc.Host.Helpers.ServerCache.PORTAL_SETTING_KEY); // read and cached by an earlier test's report rows

            ThemeController controller = ServerFixture.Request(new ThemeController(), session, "/Theme/Css");
            // The cookie is added after the request is built and before Css runs, so the action
            // reads "Tests" as the theme name.
            controller.Request.Cookies.Add(new HttpCookie("themename", "Tests"));
            ContentResult css = (ContentResult)controller.Css();
            Assert.Equal(".page { color: #333; }", css.Content);
            Assert.Equal("text/css", css.ContentType);

            // A new controller is used for the logo. Its file contents must equal the stored
            // bytes.
            FileContentResult logo = (FileContentResult)ServerFixture.Request(new ThemeController(), session, "/Theme/GetLogoOrReturnDefaultPath").GetLogoOrReturnDefaultPath();
            Assert.Equal(settings.Logo, logo.FileContents);
        }

        [Fact]
        public void ThemeRgbaWritesAlphaWithAPointUnderAGermanCulture()
        {
            // The thread's culture is saved so that the finally block can restore it for later
            // tests on this thread.
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                // "#80FF0000" is alpha, red, green, blue in hex: 0x80 = 128 and 128 / 255 =
                // 0.50196…, with red 255. Although de-DE writes decimals with a comma, a point is
                // expected here.
                Assert.StartsWith("rgba(255, 0, 0, 0.50196", ZalvoVia.Mvc.Host.Models.Theme.AbstractThemeColorModel.GetRgbaFromColor("#80FF0000", null));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void SearchSuggestsFoldersByPath()
        {
            // The lower-case "/pub" finds the folder named "Public", whose id is "PublicFolder".
            JsonResult result = (JsonResult)ServerFixture.Request(new SearchController(), session, "/Search/GetSuggestions").GetSuggestions("/pub");
            EntitySearchSuggestionModel folder = ((System.Collections.Generic.List<EntitySearchSuggestionModel>)result.Data).Single(s => s.EntityName == "Public");
            Assert.Equal("PublicFolder", folder.FolderId);
        }

        [Fact]
        public void ServiceHelpListsAServicesMethods()
        {
            // The help for AccountService lists LoginUser among its method names.
            ViewResult view = (ViewResult)ServerFixture.Request(new ServiceHelpController(), session, "/ServiceHelp/MethodInfos").MethodInfos("AccountService");
            Assert.Contains("LoginUser", ((DecisionsServiceInfo)view.Model).MethodNames);
        }

        [Fact]
        public void ProfilerPageOfAStoredSession()
        {
            string id = Guid.NewGuid().ToString();
            DateTime start = new DateTime(2026, 3, 1, 9, 0, 0);
            // Two processor samples are stored, thirty seconds apart.
            ProfileSessionService.Instance.SaveProfileSession(new ProfileSession() { Id = id, Name = "Boot",
                Processor = { new ProcessorUsage() { When = start, Value = 10 }, new ProcessorUsage() { When = start.AddSeconds(30), Value = 40 } } });

            // The session id is passed in the query string, because Index takes no arguments.
            ProfileController controller = ServerFixture.Request(new ProfileController(), session, "/Profiler/Profile/Index", "profileSessionID=" + id);
            ViewResult view = (ViewResult)controller.Index();
            Assert.Equal("Boot", view.ViewBag.Title);
            // The end is the later sample's time, written as comma-separated parts with the month
            // one lower than the DateTime's month.
            Assert.Equal("2026,2,1,9,0,30", view.ViewBag.end);
        }

        [Fact]
        public void ProfilerPageOfASessionWithoutSamples()
        {
            string id = Guid.NewGuid().ToString();
            // A session stored with no samples at all.
            ProfileSessionService.Instance.SaveProfileSession(new ProfileSession() { Id = id, Name = "Idle" });

            ViewResult view = (ViewResult)ServerFixture.Request(new ProfileController(), session, "/Profiler/Profile/Index", "profileSessionID=" + id).Index();
            Assert.Equal("Idle", view.ViewBag.Title);
            // With no samples, start and end are the same value.
            Assert.Equal(view.ViewBag.start, view.ViewBag.end);
        }

        [Fact]
        public void ProfilerGridListsAProfileNamedWithQuotesAndABackslash()
        {
            string id = Guid.NewGuid().ToString();
            // The profile name contains quotes and a backslash, and it must come back unchanged in
            // the grid.
            string name = "Run \"Intake\" in Flows\\Orders";
            ProfileSessionService.Instance.SaveProfileSession(new ProfileSession() { Id = id, Name = "Flows",
                Results = new[] { new ProfileResult() { Id = "r1", ProfileName = name, Times = new[] { new ProfileTime() { When = new DateTime(2026, 3, 1, 9, 1, 0), Milliseconds = 5 } } } } });

            ProfileController controller = ServerFixture.Request(new ProfileController(), session, "/Profiler/Profile/GetData");
            // The window is passed as ISO-formatted strings and brackets the single profile time.
            CpuChartGUI.Models.ProcessorModel model = (CpuChartGUI.Models.ProcessorModel)controller.GetData("2026-03-01T09:00:00", "2026-03-01T09:05:00", id).Data;
            // GridData is a list of rows, each itself a list; column 1 of the first row holds the
            // profile name.
            Assert.Equal(name, ((System.Collections.IList)((System.Collections.IList)model.GridData)[0])[1]);
        }

        [Fact]
        public void IntegrationShowsAStoredFlowsFormStep()
        {
            // StoreFlow stores a flow with a form step. The step "ask" is reported under the name
            // "Greeting form".
            string flowId = FormTests.StoreFlow(out string formId, out Guid boxId);
            ViewResult view = (ViewResult)ServerFixture.Request(new IntegrationController(), session, "/Integration/ExternalFormIntegrationDetail").ExternalFormIntegrationDetail(flowId, "ask");
            Assert.Equal("Greeting form", ((TorveNor.ServiceLayer.Services.ConfigurationStorage.ExternalFormStepInfo)view.Model).StepName);
        }

        [Fact]
        public void TwoUsersLoadingHomeAtOnceEachSeeTheirOwnHomeFolder()
        {
            string email = "second@localhost";
            // Creates the second user's home folder, named after the email followed by " HOME",
            // and keeps its id.
            string secondHome = TorveNor.ServiceLayer.Services.Folder.FolderService.Instance.EnsureFolder(email + " HOME", email, null).FolderID;
            AccountService.Instance.EnsureAccount(email, email, "second", secondHome);
            // Logs the second user in, giving a session separate from the administrator's.
            SessionUserContext second = new AccountServiceClient().LoginUser(new PasswordCredentialsUserContext() { UserID = email, Password = "second" });
            // The administrator's home folder is read from the default account.
            string adminHome = AccountService.Instance.GetByEmail(session, Settings.GetSettings().DefaultAccountEmailAddress).HomeFolderID;
            string theme = ThemeService.DEFAULT_THEME_NAME; // its stylesheet made already (no view engine here)
            // Creates the ThemeData folder under the application path if it is missing, and writes
            // an empty stylesheet named after the theme.
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(HttpRuntime.AppDomainAppPath, "ThemeData"));
            System.IO.File.WriteAllText(System.IO.Path.Combine(HttpRuntime.AppDomainAppPath, "ThemeData", theme + ".css"), "");

            // each user's Index, again and again while the other's runs: its navigation's "My Home" is its own home folder alone
            Func<SessionUserContext, string, bool> ownHome = (user, own) => Enumerable.Range(0, 10).All(i =>
            {
                // The theme is passed as a query parameter on each request.
                HomeController home = ServerFixture.Request(new HomeController(), user, "/Home/Index", "theme=" + theme);
                FolderNavigationItem[] items = (FolderNavigationItem[])((ViewResult)home.Index()).ViewBag.NavigationItems;
                // True only when exactly one "My Home" entry exists and it points at this user's
                // own home folder.
                return items.Where(n => n.CustomLabel == "My Home").Select(n => n.FolderId).SequenceEqual(new[] { own });
            });
            // The administrator's ten loads run on another task while the second user's run on the
            // test thread. All stops at the first false result.
            System.Threading.Tasks.Task<bool> admin = System.Threading.Tasks.Task.Run(() => ownHome(session, adminHome));
            Assert.True(ownHome(second, secondHome));
            // Result waits for the administrator's task and yields its outcome.
            Assert.True(admin.Result);
        }
    }
}
