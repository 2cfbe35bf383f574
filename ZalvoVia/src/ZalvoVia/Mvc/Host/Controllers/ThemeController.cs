/*
 * Serves theme stylesheets and images through MVC actions. The main stylesheet action picks a
 * theme name from the argument, then the signed-in account, then portal settings, then Default. It
 * serves a prebuilt CSS file from ThemeData if one exists. Otherwise it renders the styles view to
 * text, passes that to the theme service, and checks for the file again. The cookie-based CSS
 * actions read a "themename" cookie, fall back to portal settings, and copy gradient colours from
 * the service reply into session. Logo and image actions return stored bytes or files under the
 * application root.
 */
using System;
using ZalvoVia.Mvc.Host.Models.Theme;
using TorveNor.ServiceLayer.Utilities;
using System.IO;
using System.Web.Mvc;
using ZalvoVia.Mvc.Host.Helpers;
using TorveNor.ServiceLayer.Services.Portal;
using TorveNor.ServiceLayer.Services.Theme;
using TorveNor.Utilities;
using System.Web;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Accounts;
using System.Web.UI;

namespace ZalvoVia.MVC.Host.Controllers
{
    public class ThemeController : Controller
    {
        /// <summary>
        /// Static, so one instance is shared by all requests; Index and IndexIE pass it to both the
        /// cache lookup and the view model.
        /// </summary>
        public static ThemeHelper ThemeHelper = new ThemeHelper();
        #region Constants
        public const string CssMimeType = "text/css";
        public const string PngMimeType = "image/png";
        public const string JpgMimeType = "image/jpg";
        public const string TOP_BAR_VIEW = "TOPBARVIEW";
        public const string DEFAULT_MOBILE_LOGO_PATH = @"Content\Images\Decisions-mobile-logo.jpg";
        public const string DEFAULT_LOGO_PATH = @"css\Images\logo.png";
        #endregion

        public const string DefaultThemeName = "Default";

        /// <summary>
        /// The response is cached for 3600 seconds on server and client, with a separate entry for
        /// each value of the "themeName" custom vary key.
        /// </summary>
        [OutputCache(Duration = 3600, Location = OutputCacheLocation.ServerAndClient, VaryByCustom = "themeName")]
        [HttpGet]
        public ActionResult Index(string themeName = null)
        {

            // Lookup order is the explicit argument, then the current account's theme, then the
            // portal-wide theme; if the result is still null or empty, it becomes "Default" below.
            if (string.IsNullOrWhiteSpace(themeName))
            {
                Account account = UserSpecificCache.GetCurrentAccount();
                if (account != null && !string.IsNullOrEmpty(account.Theme))
                {
                    themeName = account.Theme;
                }
                else
                {
                    PortalSettings portalSettings = ServerCache.GetPortalSettings();
                    themeName = portalSettings.Theme;
                }
            }

            themeName = string.IsNullOrEmpty(themeName) ? DefaultThemeName : themeName;

            string fullThemeName = themeName;

            // Mobile devices other than iPad get their own stylesheet, e.g. theme "Blue" becomes
            // "Blue.mobile" and maps to ThemeData\Blue.mobile.css.
            if (ZalvoVia.Mvc.Host.Helpers.Helpers.IsMobileNotIpad())
                fullThemeName = string.Format("{0}.mobile", themeName);

            Response.ContentType = CssMimeType;

            string toolsLocation = Server.MapPath("./ThemeData");
            string cssFilePath = Path.GetFullPath(Path.Combine(toolsLocation, fullThemeName) + ".css");
            // The root ends in exactly one separator, so the prefix test cannot match a sibling
            // folder such as ThemeDataOld.
            string themeDataRoot = Path.GetFullPath(toolsLocation).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // A name containing ".." can resolve outside ThemeData, e.g. "..\x" gives a path
            // beside the folder; any such request gets 404.
            if (!cssFilePath.StartsWith(themeDataRoot, StringComparison.OrdinalIgnoreCase))
            {
                return HttpNotFound();
            }


            // A CSS file already on disk is served first; the view and theme service are used only
            // when it is missing.
            if (System.IO.File.Exists(cssFilePath))
            {
                return new FilePathResult(cssFilePath, CssMimeType);
            }

            // themeName is passed by ref, so the call may replace it, but fullThemeName was fixed
            // earlier and still names the output.
            ThemeData Data = ServerCache.GetUserThemeData(ref themeName, loadThemeIfNotPresent: true, themeHelper: ThemeHelper);

            dynamic model = new ThemeViewModel(Data, ThemeHelper);

            ViewResult result = View(ZalvoVia.Mvc.Host.Helpers.Helpers.GetView("~/Views/Theme/styles.cshtml"), model);

            ControllerContext controllerContext = ControllerContext;

            // Renders the view by hand into a string, the way ViewResult would, so the CSS text
            // can be sent to the theme service.
            using (StringWriter sw = new StringWriter())
            {
                if (string.IsNullOrEmpty(result.ViewName))
                {
                    result.ViewName = controllerContext.RouteData.GetRequiredString("action");
                }

                ViewEngineResult viewEngineResult = null;

                // View is normally unset at this point, so it is found as a partial view; if none
                // is found, the exception lists every location searched.
                if (result.View == null)
                {
                    viewEngineResult = result.ViewEngineCollection.FindPartialView(controllerContext, result.ViewName);

                    if (viewEngineResult.View == null)
                        throw new InvalidOperationException(string.Format("Unable to find view. Searched in: {0}", string.Join(",", viewEngineResult.SearchedLocations)));

                    result.View = viewEngineResult.View;
                }

                var view = result.View;

                var viewContext = new ViewContext(controllerContext, view,
                    result.ViewData, result.TempData, sw);

                view.Render(viewContext, sw);

                // ReleaseView is called only when an engine supplied the view through
                // FindPartialView.
                if (viewEngineResult != null)
                {
                    viewEngineResult.ViewEngine.ReleaseView(controllerContext, view);
                }

                string toString = sw.ToString();
                ThemeServiceClient client = ServiceHolder.ThemeService;
                // Sends the rendered CSS to the theme service under the full name, including any
                // ".mobile" suffix.
                client.GenerateCssFromTheme(fullThemeName, toString);
            }

            // If the file now exists it is served; otherwise the ViewResult is returned and MVC
            // renders the same view into the response.
            if (System.IO.File.Exists(cssFilePath))
                return new FilePathResult(cssFilePath, CssMimeType);

            return result;

        }

        /// <summary>
        /// Serves the IE stylesheet only when the browser name contains "IE" (case-sensitive);
        /// other browsers get null, which MVC sends as an empty response.
        /// </summary>
        public ActionResult IndexIE(string themeName = null)
        {
            if (Request.Browser.Browser.IndexOf("IE") == -1)
                return null;

            ThemeData Data = ServerCache.GetUserThemeData(ref themeName, loadThemeIfNotPresent: true, themeHelper: ThemeHelper);

            dynamic model = new ThemeViewModel(Data, ThemeHelper);

            Response.ContentType = CssMimeType;
            return View("styles-ie", model);
        }

        /// <summary>
        /// Portal-lock stylesheet; unlike Index, it passes false and null to the cache lookup and
        /// builds the model without a ThemeHelper.
        /// </summary>
        public ActionResult IndexPortalLock(string themeName = null)
        {
            ThemeData Data = ServerCache.GetUserThemeData(ref themeName, false, null);

            dynamic model = new ThemeViewModel(Data);

            Response.ContentType = CssMimeType;
            return View("PortalLock-styles", model);
        }

        /// <summary>
        /// The theme comes from the "themename" cookie, else from portal settings. An exception
        /// while reading settings yields "Default", but missing settings leave the name null until
        /// the service call.
        /// </summary>
        public ActionResult MobileCss()
        {
            string themeName = null;
            if (Request.Cookies["themename"] != null)
            {
                themeName = Request.Cookies["themename"].Value;
            }
            else
            {
                try
                {
                    var portalSettings = ServerCache.GetPortalSettings();
                    if (portalSettings != null && !string.IsNullOrEmpty(portalSettings.Theme))
                        themeName = portalSettings.Theme;
                }
                catch
                {
                    themeName = DefaultThemeName;
                }
            }
            // Stores the chosen name in Request.Cookies so later reads in this request see it; the
            // value may be null here.
            if (Request.Cookies["themename"] == null)
                Request.Cookies.Add(new HttpCookie("themename", themeName));
            Request.Cookies["themename"].Value = themeName;

            var client = ServiceHolder.ThemeService;
            ThemeCss value = client.GetMobileTheme(themeName ?? DefaultThemeName);

            
            // StartColor and StopColor are copied to session only when non-empty, so earlier
            // session values survive blank ones; a null reply gives an empty result.
            if (value != null)
            {
                if (!String.IsNullOrEmpty(value.StartColor))
                    Session["StartColor"] = value.StartColor;
                if (!String.IsNullOrEmpty(value.StopColor))
                    Session["StopColor"] = value.StopColor;
            }
            if (value != null)
                return Content(value.Css, CssMimeType);
            else
            {
                return new EmptyResult();
            }

        }
        
        /// <summary>
        /// Uses the same theme and cookie resolution as MobileCss, but fetches the full stylesheet
        /// through GetThemeCss.
        /// </summary>
        public ActionResult Css()
        {
            string themeName = null;
            if (Request.Cookies["themename"] != null)
            {
                themeName = Request.Cookies["themename"].Value;
            }
            else
            {
                try
                {
                    var portalSettings = ServerCache.GetPortalSettings();
                    if (portalSettings != null && !string.IsNullOrEmpty(portalSettings.Theme))
                        themeName = portalSettings.Theme;
                }
                catch { themeName = DefaultThemeName; }
            }
            if (Request.Cookies["themename"] == null)
                Request.Cookies.Add(new HttpCookie("themename", themeName));
            Request.Cookies["themename"].Value = themeName;

            ThemeServiceClient client = ServiceHolder.ThemeService;
            ThemeCss value = client.GetThemeCss(themeName ?? DefaultThemeName);

            if (value != null)
            {
                if (!String.IsNullOrEmpty(value.StartColor))
                    Session["StartColor"] = value.StartColor;
                if (!String.IsNullOrEmpty(value.StopColor))
                    Session["StopColor"] = value.StopColor;
            }
            if (value == null)
                return new EmptyResult();
            return Content(value.Css, CssMimeType);
        }

        /// <summary>
        /// Portal logo bytes are sent as PNG whenever settings are present; any exception is
        /// swallowed and the theme's LogoImage resource is tried instead.
        /// </summary>
        public ActionResult GetLogo()
        {
            try
            {
                PortalSettings settings = ServerCache.GetPortalSettings();
                if (settings != null)
                    return File(settings.Logo, PngMimeType);
            }
            catch { }
            string      imageLocation = ThemeUtils.GetThemeResourceUrl(Server.MapPath("~"), "LogoImage");
            // The resource URL's path is made application-relative and mapped to disk, e.g.
            // "/app/img/logo.png" under application root "/app" becomes "~/img/logo.png".
            string imageLocationVirtual = Server.MapPath(VirtualPathUtility.ToAppRelative(new Uri(imageLocation).AbsolutePath));
            if (System.IO.File.Exists(imageLocationVirtual))
                return File(imageLocationVirtual, PngMimeType);
            return new EmptyResult();
        }
        /// <summary>
        /// Unlike GetLogo, this has no exception handling; without a stored logo it returns the
        /// bundled mobile JPEG under the application root.
        /// </summary>
        public ActionResult GetLogoOrReturnPathForMobile()
        {
            PortalSettings settings = ServerCache.GetPortalSettings();
            if (settings != null && settings.Logo != null)
                return File(settings.Logo, PngMimeType);
            else
                return File(Path.Combine(Server.MapPath("~"), DEFAULT_MOBILE_LOGO_PATH), JpgMimeType);
        }
        /// <summary>
        /// Same as the mobile variant, but falls back to the default PNG logo.
        /// </summary>
        public ActionResult GetLogoOrReturnDefaultPath()
        {
            PortalSettings settings = ServerCache.GetPortalSettings();
            if (settings != null && settings.Logo != null)
                return File(settings.Logo, PngMimeType);
            else
                return File(Path.Combine(Server.MapPath("~"), DEFAULT_LOGO_PATH), PngMimeType);
        }

        /// <summary>
        /// A blank id, or null or zero-length data from the theme service, produces 404.
        /// </summary>
        public ActionResult Image(string documentId)
        {
            if (!string.IsNullOrWhiteSpace(documentId))
            {
                ThemeServiceClient client = ServiceHolder.ThemeService;
                byte[] result =  client.GetDocumentData(documentId);
                if (result != null && result.Length > 0)
                {
                    return File(result, PngMimeType);
                }
            }
            return HttpNotFound();
        }

    }
}
