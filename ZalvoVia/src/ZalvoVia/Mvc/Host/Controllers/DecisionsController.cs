/*
 * Works out which theme stylesheet a request should use, renders it from a Razor view into CSS
 * when no file for it exists under the ThemeData folder, and returns its app-relative URL.
 * GenerateThemeData chooses the name from its arguments, the request or the user cache, and adds a
 * device suffix. Under a static lock it checks for the file, loads theme data if none was given,
 * and passes a rendered view to GenerateCSSFile. That method renders the view to a string and
 * hands the CSS text to the theme service. GenerateCssFromTheme pre-builds every theme this way,
 * and GenrateLoginMobileCss gets login mobile CSS straight from the theme service.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using ZalvoVia.Mvc.Host.Helpers;
using TorveNor;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Theme;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities;
using ZalvoVia.Mvc.Host.Models.Theme;

namespace ZalvoVia.Mvc.Host.Controllers
{
    /// <summary>
    /// This is the main controller that every controller should inherit from
    /// </summary>
    [Authorize]
    public class DecisionsController : System.Web.Mvc.Controller
    {
        /// <summary>
        /// Static, so a single instance is shared by all requests. It is passed to
        /// ServerCache.GetUserThemeData and to every ThemeViewModel built here.
        /// </summary>
        public static ZalvoVia.MVC.Host.Controllers.ThemeHelper ThemeHelper = new ZalvoVia.MVC.Host.Controllers.ThemeHelper();

        /// <summary>
        /// Set once when the controller instance is constructed, so it reflects the request that
        /// instance serves.
        /// </summary>
        private readonly bool _isMobileRequest = ZalvoVia.Mvc.Host.Helpers.Helpers.IsMobileNotIpad();

        /// <summary>
        /// Determines whether [is mobile request].
        /// </summary>
        public bool IsMobileRequest
        {
            get
            {
                return _isMobileRequest;
            }
        }

        private readonly bool _showSilverlight = ZalvoVia.Mvc.Host.Helpers.Helpers.ShowSilverlight();

        /// <summary>
        /// Determines whether [is show silverlight]
        /// </summary>
        public bool IsShowSilverlight
        {
            get
            {
                return _showSilverlight;
            }
        }

        /// <summary>
        /// Generates the CSS for all themes so that they are available before they are requested; Good for error logging or fallback etc.
        /// </summary>
        [AllowAnonymous]
        public void GenerateCssFromTheme()
        {
            // Uses a LocalMachineUserContext instead of the caller's identity, which lets this run
            // under AllowAnonymous.
            var themeNames = ServiceHolder.ThemeService.GetThemeNames(new LocalMachineUserContext());
            foreach (var theme in themeNames)
            {
                // Each theme is passed as both name and forced name with its own data, so no
                // device suffix is added. Themes whose CSS file already exists are skipped, and an
                // exception on one theme is swallowed so the loop continues.
                try
                {
                    ThemeData themeData = ServiceHolder.ThemeService.GetThemeDataByName(new LocalMachineUserContext(), theme);
                    GenerateThemeData(theme, theme, themeData);
                }
                catch (Exception)
                {
                    //Should Not have any error
                }
            }
        }

        /// <summary>
        /// Static, so it serialises the existence check and the rendering across every request and
        /// controller instance.
        /// </summary>
        static object lockTheme = new object();
        /// <summary>
        /// Returns the URL of the chosen stylesheet. For example, themeName "Blue" on a mobile
        /// request becomes "Blue.mobile" and returns ~/ThemeData/Blue.mobile.css.
        /// </summary>
        public string GenerateThemeData(string themeName = null, string forcedThemeName = null, ThemeData themeData = null)
        {
            string finalTheme = null;

            // For Login screen only
            if (string.IsNullOrEmpty(forcedThemeName))
            {

                // used from save when passed explicitly before cache updating during PortalSettings save

                if (string.IsNullOrEmpty(themeName)) themeName = Request["theme"];
                // The name is taken in this order: the explicit argument, then the "theme" request
                // value, then the user's cached portal theme name.
                if (string.IsNullOrEmpty(themeName))
                    themeName = UserSpecificCache.GetUserPortalThemeName();

                finalTheme = themeName;
                // The mobile check wins, so at most one suffix is applied and IE only gets ".IE"
                // when the mobile check is false.
                if (ZalvoVia.Mvc.Host.Helpers.Helpers.IsMobileNotIpad())
                    finalTheme = string.Format("{0}.mobile", themeName);
                else if (ZalvoVia.Mvc.Host.Helpers.Helpers.IsIEBrowser())
                {
                    finalTheme = string.Format("{0}.IE", themeName);
                }
            }
            else
            {
                // A forced name is used exactly as given, with no suffix, and themeName keeps
                // whatever was passed in.
                finalTheme = forcedThemeName;
            }

            string path1 = Path.Combine(HttpRuntime.AppDomainAppPath, "ThemeData");
            string path = Path.Combine(path1, finalTheme + ".css");
            lock (lockTheme)
            {
                // An existing file is reused untouched, and theme data is loaded and rendered only
                // when the file is missing.
                if (!System.IO.File.Exists(path))
                {
                    // The requested name is kept because GetUserThemeData takes themeName by ref
                    // and may replace it.
                    string oldTheme = themeName;

                    // For Login screen only
                    if (themeData == null)
                        themeData = ServerCache.GetUserThemeData(ref themeName, true, ThemeHelper);


                    // The comparison ignores case. A different name means a substitute theme came
                    // back, so the file path is rebuilt for that substitute.
                    if (!string.Equals(oldTheme, themeName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The requested Theme not found!

                        finalTheme = themeName; // This could've been changed by the GetUserThemeData logic... where when user Theme is not found the Portal Theme is used

                        // In this branch only the mobile suffix is reapplied to the substitute
                        // name.
                        if (ZalvoVia.Mvc.Host.Helpers.Helpers.IsMobileNotIpad())
                            finalTheme = string.Format("{0}.mobile", themeName);

                        path1 = Path.Combine(HttpRuntime.AppDomainAppPath, "ThemeData");
                        path = Path.Combine(path1, finalTheme + ".css");
                        // The substitute's CSS may already be on disk, in which case nothing is
                        // rendered.
                        if (!System.IO.File.Exists(path))
                        {
                            ThemeViewModel model = new ThemeViewModel(themeData, ThemeHelper);                          
                            ViewResult viewResult = this.View(Helpers.Helpers.GetView("~/Views/Theme/styles.cshtml"), model);
                            GenerateCSSFile(finalTheme, viewResult, this.ControllerContext);
                        }

                    }
                    else
                    {
                        // The name was unchanged, so the CSS is rendered for the path already
                        // computed above.
                        ThemeViewModel model = new ThemeViewModel(themeData, ThemeHelper);
                        ViewResult viewResult = this.View(Helpers.Helpers.GetView("~/Views/Theme/styles.cshtml"), model);
                        GenerateCSSFile(finalTheme, viewResult, this.ControllerContext);
                    }
                }
            }
            // finalTheme may be the substitute name, and the URL is returned whether or not a file
            // was generated on this call.
            return this.Url.Content(string.Format("~/ThemeData/{0}.css", finalTheme));
        }

        /// <summary>
        /// Generates the CSS file.
        /// </summary>
        /// <param name="changedThemeName">Name of the changed theme.</param>
        /// <param name="viewResult">The view result.</param>
        /// <param name="context">The context.</param>
        public static void GenerateCSSFile(string changedThemeName, ViewResult viewResult, ControllerContext context)
        {
            ViewResult oRes = viewResult;
            using (StringWriter output = new StringWriter())
            {
                // Based on - http://stackoverflow.com/questions/7045378/how-to-render-mvc-3-view-to-string
                if (string.IsNullOrEmpty(oRes.ViewName))
                {
                    // With no view name, the route's "action" value is used instead;
                    // GetRequiredString throws if the route has none.
                    oRes.ViewName = context.RouteData.GetRequiredString("action");
                }

                ViewEngineResult viewEngineResult = null;
                if (oRes.View == null)
                {
                    // Resolving it as a partial view applies no layout, so the output contains
                    // only the view's own text.
                    viewEngineResult = oRes.ViewEngineCollection.FindPartialView(context, oRes.ViewName);
                    // Fails loudly and lists every searched location rather than writing empty
                    // CSS.
                    if (viewEngineResult.View == null)
                        throw new InvalidOperationException(string.Format("Unable to find view. Searched in: {0}",
                                                                          string.Join(",",
                                                                                      viewEngineResult.SearchedLocations)));
                    oRes.View = viewEngineResult.View;

                }

                IView view = oRes.View;
                ViewContext viewContext = new ViewContext(context, view, oRes.ViewData, oRes.TempData, output);

                // Rendering writes into the StringWriter, not into the HTTP response.
                view.Render(viewContext, output);

                // Only a view this method looked up itself is released; a view supplied on the
                // ViewResult is left alone.
                if (viewEngineResult != null)
                {
                    viewEngineResult.ViewEngine.ReleaseView(context, view);
                }

                // use output
                string csscode = output.ToString();
                // The rendered CSS text is handed over under the suffixed theme name, for example
                // "Blue.mobile".
                ServiceHolder.ThemeService.GenerateCssFromTheme(changedThemeName, csscode);

            }
        }

        /// <summary>
        /// Generates the Mobile Login screen CSS.
        /// Generate plan page CSS as well if the file is missing.
        /// </summary>
        /// <returns></returns>
        public string GenrateLoginMobileCss()
        {
            string themeName = null;
            // The theme name comes first from the cookie, then from portal settings. An exception
            // while reading settings falls back to "Default".
            if (Request.Cookies["themename"] != null)
                themeName = Request.Cookies["themename"].Value;
            else
            {
                try
                {
                    var portalTheme = ServerCache.GetPortalSettings();
                    if (portalTheme != null && !String.IsNullOrEmpty(portalTheme.Theme))
                        themeName = portalTheme.Theme;
                }
                catch
                {
                    themeName = "Default";
                }
            }

            // This also covers an empty cookie value and portal settings that have no theme.
            if (string.IsNullOrEmpty(themeName))
            {
                themeName = "Default";
            }

            const string mobileSubFix = "mobile"; // Mobile SubFix
            const string loginSubFix = "login"; // Login SubFix

            const string cssSubFix = "css"; // css SubFix

            // Generate Login\mobile specific CSS
            string path1 = Path.Combine(HttpRuntime.AppDomainAppPath, "ThemeData"); // Theme file root path
            // For example, "Blue" gives "Blue.login.mobile", and the file name becomes
            // "Blue.login.mobile.css".
            string loginTheme = string.Format("{0}.{1}.{2}", themeName, loginSubFix, mobileSubFix); // {ThemeName}.{loginSubFix}.{mobileSubFix}

            string cssFileNameLogin = string.Format("{0}.{1}", loginTheme, cssSubFix); // {themename}.{loginSubFix}.{mobileSubFix}.css

            string pathLogin = Path.Combine(path1, cssFileNameLogin); // full path to the generated .css

            // The service is called only while this file is missing, so each theme's login CSS is
            // fetched once.
            if (!System.IO.File.Exists(pathLogin))
            {
                ThemeServiceClient ts = ServiceHolder.ThemeService; // get theme service
                // This CSS comes ready-made from the theme service rather than being rendered from
                // the styles view.
                ThemeCss css = ts.GetMobileTheme(themeName); // get login screen .css

                ts.GenerateCssFromTheme(loginTheme, css.Css); // save file

            }
            // The URL is returned whether the file was created now or already existed.
            return this.Url.Content(string.Format("~/ThemeData/{0}", cssFileNameLogin));
        }
    }
}
