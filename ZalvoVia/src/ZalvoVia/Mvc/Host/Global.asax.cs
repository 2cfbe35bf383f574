/*
 * Sets up and runs an ASP.NET MVC web application. At startup it installs the view engine, areas,
 * JSON binding, filters, routes and model binders, then preloads DLLs from its bin folder. It also
 * initializes known types from the default instance's KnownTypes folder, registers script and
 * style bundles, and starts the EventsListner thread. Per request, Application_AuthenticateRequest
 * turns query-string or form credentials, or the forms-auth cookie name, into a tab-separated key
 * that SetUserContextFromAuthenticationKey parses into a DecisionsPrincipal.
 * Application_PostAcquireRequestState maps Force* parameters to a display type kept in
 * Session[BROWSER_DISPLAY_TYPE] and a ContextDisplayType cookie, and unhandled errors are rendered
 * by PageController.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Collections.Generic;
using System.Linq;
using System.Web.Optimization;
using ZalvoVia.MVC.Host.Controllers;
using TorveNor;
using ZalvoVia.Mvc.Host;
using ZalvoVia.Mvc.Host.Model_Binders;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers;
using ZalvoVia.Mvc.Host.Filters;
using ZalvoVia.Mvc.Host.Utilities;
using System.Threading;
using TorveNor.ServiceLayer;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Security;
using ZalvoVia.Security.Security;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json.Linq;
using TorveNor.ServiceLayer.Services.Folder;
using System.Web.SessionState;
using TorveNor.ServiceLayer.Services.Accounts;
using ZalvoVia.Security.ServerConfiguration;
using System.Web.WebPages;
using TorveNor.Design.Properties;
using TorveNor.Utilities.Data;
using TorveNor.ServiceLayer.Utilities;
using System.Web.Security;
using System.Reflection;
using System.IO;
using System.Security.Principal;
using Microsoft.Win32;

namespace ZalvoVia.MVC.Host
{
    // Note: For instructions on enabling IIS6 or IIS7 classic mode, 
    // visit http://go.microsoft.com/?LinkId=9394801

    public class MvcApplication : HttpApplication
    {
        /// <summary>
        /// Display-mode suffix installed by EvaluateDisplayMode, so a view named like
        /// Index.Mobile.cshtml is tried first for matching phone requests.
        /// </summary>
        public const string MOBILE_VIEW_NAME = "Mobile";
        public const string FORCE_SL_PARAMETER = "ForceSL";
        public const string FORCE_MOBILE_PARAMETER = "ForceMobile";
        public const string FORCE_TABLET_PARAMETER = "ForceTablet";
        public const string FORCE_NO_SL_PARAMETER = "ForceNoSL";
        public const string FORCE_HTML_PARAMETER = "ForceHTML";
        public const string FORCE_HTML_WITH_SL = "ForceHTMLWithSL";
        public const string OLD_CONTEXT_DISPLAY_TYPE = "OldContextDisplayType";
		/// <summary>
		/// Session key under which Application_PostAcquireRequestState stores the forced
		/// DisplayType; null means no forced type.
		/// </summary>
		public const string BROWSER_DISPLAY_TYPE = "BROWSER-DISPLAY-TYPE";
        /// <summary>
        /// HKLM subkey read by GetWebHostLocalPath; its WebHostLocalPath value must be a string.
        /// </summary>
        private const string WEB_HOST_REGISTRY_KEY = @"SOFTWARE\Decisions\Web Host";
        private const string WEB_HOST_LOCAL_PATH_REGISTRY_VALUE = "WebHostLocalPath";
        public static bool ShowDeveloperLevelErrors = false;
        public static bool showSpinnerForFlowRuntime = true;
        public static bool IsMobileReqest = false;
        /// <summary>
        /// Adds the session-exception filter before the generic HandleErrorAttribute, and also
        /// reconfigures display modes, so that setup runs whenever filters are registered.
        /// </summary>
        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            filters.Add(new ZalvoVia.Mvc.Host.Filters.HandleInvalidUserSessionException());
            filters.Add(new HandleErrorAttribute());
            EvaluateDisplayMode();
          
        }

        
        /// <summary>
        /// Routes are matched in the order added and the first match wins, so the specific patterns
        /// must stay ahead of the catch-all Default route.
        /// </summary>
        public static void RegisterRoutes(RouteCollection routes)
        {
            // Lets .axd handler requests bypass MVC routing.
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            routes.MapRoute(
                    "Open Page View",
                    "PageView",
                     new { controller = "Home", action = "PageView" }
            );

            // The catch-all {*folder} keeps slashes, so "Path/A/B" gives folder "A/B" with nav set
            // to Path for HomeController.Index.
            routes.MapRoute(
                "Navigate to Path",
                "Path/{*folder}",
                new { controller = "Home", action = "Index", nav = ZalvoVia.MVC.Host.Controllers.HomeController.FolderNavType.Path }
            );

            // Same shape as the Path route, but nav=Id tells Index to treat the remainder as a
            // folder id.
            routes.MapRoute(
                "Navigate to Folder Id",
                "Id/{*folder}",
                new { controller = "Home", action = "Index", nav = ZalvoVia.MVC.Host.Controllers.HomeController.FolderNavType.Id }
            );
            // serviceName defaults to "DataTypes", so a bare "API/Script" serves that script.
            routes.MapRoute(
                "API Scripts",
                "API/Script/{serviceName}",
                new { controller ="API", action = "Script", serviceName = "DataTypes" }

                );

            // Catch-all id, so folder ids containing slashes reach FolderController.Index whole.
            routes.MapRoute(
                "Folder default",
                "Folder/{*id}",
                new { controller = "Folder", action = "Index", id = UrlParameter.Optional }
            );
            // webform resource handler
            routes.MapRoute(
                "Traditional CSS image resource link handler",
                "js/ImageHandler.ashx",
                new { controller = "Theme", action = "Image" }
            );

            // Matches almost any URL of up to three segments, so any route added after it would
            // never be reached.
            routes.MapRoute(
                "Default", // Route name
                "{controller}/{action}/{id}", // URL with parameters
                new { controller = "Home", action = "Index", id = UrlParameter.Optional }
            );

        }

        /// <summary>
        /// Any action parameter of type string[] is bound by the comma-separated binder rather than
        /// the default binder.
        /// </summary>
        public static void RegisterModelBinders(ModelBinderDictionary modelBinders)
        {
            modelBinders.Add(typeof(string[]), new CommaSeperatedStringArrayModelBinder());
        }

        /// <summary>
        /// Counterpart to the EventsListner.ListenEvents thread started in Application_Start.
        /// </summary>
        protected void Application_End()
        {

			EventsListner.UnRegisterSession();
        }

        /// <summary>
        /// Order matters: area routes are registered before RegisterRoutes, so they sit ahead of
        /// the Default route. KnownTypes must exist or startup throws, while DLL preloading and
        /// bundle failures are swallowed so the application still starts.
        /// </summary>
        protected void Application_Start()
        {
            // Clear all view engines - This enables the user to overwrite the default behavior and use their own engine. 
            ViewEngines.Engines.Clear();
            // Registers your new view engine with ASP.NET - It is added to the end of the engine stack.
            DecisionsRazorEngine ViewEngine = new DecisionsRazorEngine();
            // Because the collection was cleared first, DecisionsRazorEngine is the only engine
            // and every view resolves through it.
            ViewEngines.Engines.Add(ViewEngine);
            
            AreaRegistration.RegisterAllAreas();  
            
            // Lets action parameters bind from JSON request bodies.
            ValueProviderFactories.Factories.Add(new JsonValueProviderFactory());

            RegisterGlobalFilters(GlobalFilters.Filters);
            RegisterRoutes(RouteTable.Routes);
            RegisterModelBinders(ModelBinders.Binders);
            try
            {
                // CodeBase is a URI, so it is turned back into a local filesystem path for the
                // folder the executing assembly came from.
                string sDir = new Uri(Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase)).LocalPath;
                string[] dlls = null;
                // Searches subfolders too, so DLLs anywhere below the bin folder are candidates.
                dlls = Directory.GetFiles(sDir, "*.dll", SearchOption.AllDirectories);
                
                foreach (string file in dlls)
                {
                    try
                    {
                        // Reads only the assembly metadata without loading it; a non-.NET DLL
                        // throws here and the inner catch moves on to the next file.
                        AssemblyName name = AssemblyName.GetAssemblyName(file);
                        
                        // Case-insensitive prefix test, so System.Web.Mvc.dll and any other name
                        // beginning with "system" are never preloaded.
                        if ( name.Name.StartsWith("system", StringComparison.OrdinalIgnoreCase) )
                            continue;
                        
                        // Loads only when no assembly already in the domain matches this identity.
                        // The domain's list is re-read on every pass, so a DLL loaded earlier in
                        // the loop also counts.
                        if (AppDomain.CurrentDomain.GetAssemblies().Any(a => AssemblyName.ReferenceMatchesDefinition(a.GetName(), name)) == false)
                            Assembly.LoadFrom(file);
                    }
                    catch (Exception e)
                    {
                    }
                }
            }
            catch (Exception e)
            {
            }
            // Built from the default instance name, e.g. instance "Main" gives
            // "../SLUI/Instances/Main/KnownTypes", resolved relative to the current request path.
            var directory = HttpContext.Current.Server.MapPath(String.Format("../SLUI/Instances/{0}/KnownTypes", ServerConfigurationClient.GetServerConfiguration().DefaultInstanceName));
            if ( !System.IO.Directory.Exists(directory) ) {
                // Fallback layout without the SLUI segment, used only when the first folder is
                // missing.
                directory = HttpContext.Current.Server.MapPath(String.Format("../Instances/{0}/KnownTypes", ServerConfigurationClient.GetServerConfiguration().DefaultInstanceName));
            }
            if (!System.IO.Directory.Exists(directory)) {
                // Neither folder exists, so startup fails here instead of running without known
                // types.
                throw new FileNotFoundException("KnownTypes");
            }
            // Runs after the DLL preload, so types from assemblies loaded above are already in the
            // domain.
            DynamicKnownTypes.GetInstance().Initialize(directory);

            try
            {
                // Mobile bundles are registered first; an exception in either call is swallowed,
                // leaving whatever bundles were added before it.
                RegisterMobileBundles(BundleTable.Bundles);
                RegisterBundles(BundleTable.Bundles);
            }
            catch (Exception e)
            {
            }
            // Registers the resolver with DecisionsTypeHelper.
            DecisionsTypeHelper.RegisterDefinedTypeResolver(new DefinedTypeMetadataResolver() );

            // A new Thread is a foreground thread by default, and it is started only after all
            // other startup work has succeeded.
            ThreadStart start = new ThreadStart(EventsListner.ListenEvents);
            Thread thread = new Thread(start);
            thread.Start();
        }
        /// <summary>
        /// Returns the WebHostLocalPath value from HKLM. It throws if the key is absent or the
        /// value is missing, and the string cast throws if the value is stored as another type.
        /// </summary>
        public static string GetWebHostLocalPath()
        {
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(WEB_HOST_REGISTRY_KEY);
            if (rk == null)
            {
                throw new Exception("error, web host is not installed");
            }
            string res = (string)rk.GetValue(WEB_HOST_LOCAL_PATH_REGISTRY_VALUE);
            if (res == null)
            {
                throw new Exception("error, web host is not properly installed");
            }
            return res;
        }
        
        /// <summary>
        /// Sets up service clients on every request except those whose URL ends in one of the
        /// static-file extensions checked by RunSetupClientFactory.
        /// </summary>
        protected void Application_BeginRequest(Object sender, EventArgs e)
        {
            
            if ( RunSetupClientFactory() ) ServiceClientsAspNetHelper.Setup();
			
        }

        protected void Application_AcquireRequestState(Object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs only for requests that are not yet authenticated and tries several login sources in
        /// turn. Each success writes a non-persistent forms-auth cookie named
        /// "SUC\t&lt;session&gt;\t&lt;instance&gt;" and stores that key. A later success overwrites
        /// an earlier one, so the last source that succeeds wins. Returns null when the request is
        /// already authenticated or nothing succeeded. An exception outside the inner catches ends
        /// the method early, returning whatever key was set before it.
        /// </summary>
        private string CheckQueryParamsAndAuthenticateUser() {
            string userContext = null;
            try {
                // Added to every response reaching this method, authenticated or not.
                HttpContext.Current.Response.AddHeader("p3p", "CP=\"IDC DSP COR ADM DEVi TAIi PSA PSD IVAi IVDi CONi HIS OUR IND CNT\"");
                
                // Already-authenticated requests skip everything and return null; the caller then
                // uses the existing identity instead.
                if ( !Request.IsAuthenticated ) {   
                    // Service clients are pointed at the instance named in the request before any
                    // account service is called.
                    string pingApp = ServiceClientsAspNetHelper.GetCurrentInstanceName();
                    if ( !string.IsNullOrEmpty(pingApp) ) {
                        // Skipped for static-file URLs, the same test as Application_BeginRequest.
                        if ( RunSetupClientFactory() ) ServiceClientsAspNetHelper.Setup(pingApp);
                    }
                    // Only the presence of a Guest key matters, not its value.
                    bool isGuest = HttpContext.Current.Request.QueryString.AllKeys.Contains("Guest");
                    var guestConfig = ServerConfigurationClient.GetServerConfiguration(false, false);
                    // A guest session needs both the Guest key and a server configuration with
                    // EnableGuestAccount set.
                    if(isGuest && guestConfig != null && guestConfig.EnableGuestAccount) {

                        string session = AccountUtilities.GetSessionValueForUserContext(new GuestUserContext()).SessionValue;
                        // The key format shared by every branch, e.g. session "S1" on instance
                        // "Main" gives "SUC\tS1\tMain", later split on tabs by
                        // SetUserContextFromAuthenticationKey.
                        userContext = string.Format("SUC\t{0}\t{1}", session, ServiceClientsAspNetHelper.GetCurrentInstanceName());
                        FormsAuthentication.SetAuthCookie(userContext, false);
                    }
                    string namedSession = String.Empty;
                    // NamedSession takes precedence; SessionID is used only when NamedSession is
                    // absent or empty.
                    var namedSessionQuery = HttpContext.Current.Request.QueryString["NamedSession"];
                    if(!string.IsNullOrEmpty(namedSessionQuery)) {
                        namedSession = namedSessionQuery;
                    }else{
                        namedSession = HttpContext.Current.Request.QueryString["SessionID"];
                    }
                    
                    if ( !string.IsNullOrEmpty(namedSession) ) {
                        try {
                            var sessionUserContext = new SessionUserContext() { SessionValue = namedSession };
                            var accountClient = new AccountServiceClient();
                            // If CheckUserContext throws, the empty catch skips the cookie and the
                            // given session is ignored.
                            accountClient.CheckUserContext(sessionUserContext);
                            userContext = string.Format("SUC\t{0}\t{1}", namedSession, ServiceClientsAspNetHelper.GetCurrentInstanceName());
                            FormsAuthentication.SetAuthCookie(userContext, false);
                        }
                        catch { }
                    }


                    string securedKey = HttpContext.Current.Request.QueryString["SecuredUserKey"];
                    if ( !string.IsNullOrEmpty(securedKey) ) {
                        try {
                            var securedUserContext = new SecuredUserContext() { SecuredKey = securedKey };
                            var accountClient = new AccountServiceClient();
                            accountClient.CheckUserContext(securedUserContext);
                            
                            // The secured key is exchanged for a real session through LoginUser;
                            // the session value, not the key, goes into the cookie.
                            var sessionUserContext = accountClient.LoginUser(securedUserContext);
                            userContext = string.Format("SUC\t{0}\t{1}", sessionUserContext.SessionValue, ServiceClientsAspNetHelper.GetCurrentInstanceName());
                            FormsAuthentication.SetAuthCookie(userContext, false);
                        }
                        catch { }
                    }

                    // Posted form fields supply credentials unless an AuthID query value replaces
                    // both below.
                    string userId = HttpContext.Current.Request.Form["UserId"];
                    string password = HttpContext.Current.Request.Form["Password"];
                    string authId = HttpContext.Current.Request.QueryString["AuthID"];
                    if (!string.IsNullOrEmpty(authId)) {
                        // AuthID is base64 of an encrypted "user|password" string; e.g. a
                        // decrypted "user1 | pw" gives userId "user1" and password "pw" after
                        // trimming. Bad base64 or a value without '|' throws to the outer catch,
                        // ending the method and skipping the password and guest steps.
                        byte[] encryptedAuthID = System.Convert.FromBase64String(authId);
                        EncryptionHelper encryptionHelper = new EncryptionHelper();
                        string decryptedAuthID = encryptionHelper.DefaultDecryptString(encryptedAuthID);
                        string[] authIDParts = decryptedAuthID.Split('|');
                        userId = authIDParts[0].Trim();
                        password = authIDParts[1].Trim();
                    }
                    
                    // Both parts are required; a user id without a password attempts no login.
                    if (!string.IsNullOrEmpty(userId) && !string.IsNullOrEmpty(password)) {
                        try {
                            PasswordCredentialsUserContext credentialsContext = new PasswordCredentialsUserContext() { UserID = userId, Password = password };
                            var accountClient = new AccountServiceClient();
                            accountClient.CheckUserContext(credentialsContext);
                            
                            var sessionUserContext = accountClient.LoginUser(credentialsContext);
                            userContext = string.Format("SUC\t{0}\t{1}", sessionUserContext.SessionValue, ServiceClientsAspNetHelper.GetCurrentInstanceName());
                            FormsAuthentication.SetAuthCookie(userContext, false);
                        }
                        catch (Exception e) {
                        }
                    }
                    // Configuration is read again for the guest assignment and folder checks,
                    // which run even if an earlier step already set a key.
                    var ss = ServerConfigurationClient.GetServerConfiguration(false, false);
                    if ( ss != null && ss.EnableGuestAccount ) {
                        // Request[...] searches query string, form, cookies and server variables,
                        // and these lookups ignore case.
                        if (Request.QueryString["assignmentid"] != null)
                        {
                            try
                            {
                                var guestUserContext = new GuestUserContext();
                                var service = new TorveNor.ServiceLayer.Services.Assignments.AssignmentServiceClient();

                                string modelid = Request["assignmentID"];
                                // A guest session is issued only when the guest account is
                                // effectively assigned to the given id.
                                bool isEffective = service.IsAccountEffectivelyAssignedTo(guestUserContext, "GUEST ACCOUNT", modelid);
                                if (isEffective)
                                {
                                    string session = AccountUtilities.GetSessionValueForUserContext(new GuestUserContext()).SessionValue;
                                    // The instance here comes from
                                    // ServiceClientFactory.InstanceName, not
                                    // GetCurrentInstanceName as in the branches above.
                                    userContext = string.Format("SUC\t{0}\t{1}", session, TorveNor.ServiceClientFactory.InstanceName);
                                    FormsAuthentication.SetAuthCookie(userContext, false);
                                }
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                        try {
                            // Blank or whitespace folder ids are ignored.
                            if ( !string.IsNullOrWhiteSpace(Request["folderid"]) ) {
                                var guestUserContext = new GuestUserContext();
                                var folderId = Request["folderid"];
                                var service = new FolderServiceClient();

                                // Flags test: READ|WRITE passes, while WRITE alone does not.
                                var permission = service.GetAccountEffectivePermission( guestUserContext, folderId, "GUEST ACCOUNT");
                                // Permission has the READ flag
                                if ( (permission & FolderPermission.READ) == FolderPermission.READ ) {
                                    string session = AccountUtilities.GetSessionValueForUserContext(new GuestUserContext()).SessionValue;
                                    userContext = string.Format( "SUC\t{0}\t{1}", session, TorveNor.ServiceClientFactory.InstanceName );
                                    FormsAuthentication.SetAuthCookie( userContext, false );
                                }
                            }
                        }
                        catch ( Exception e ) {

                        }
                        
                    }
                }
            }
            catch {

            }
            // Null means the caller falls back to the identity already on the request.
            return userContext;
        }

        /// <summary>
        /// A key created by the query-string step this request takes precedence. Otherwise the name
        /// on the existing identity, which for forms auth is the key written earlier by
        /// SetAuthCookie, is parsed the same way.
        /// </summary>
        protected void Application_AuthenticateRequest(Object sender, EventArgs e) {


            // HANDLE QUERYSTRING AUTHORIZATION
            string userContext = CheckQueryParamsAndAuthenticateUser();

            // Request.IsAuthenticated still reflects the incoming cookie, so a key created this
            // request is applied directly rather than waiting for the next request.
            if ( !string.IsNullOrEmpty(userContext) ) {
                SetUserContextFromAuthenticationKey(userContext);
                
            }
            else if ( Request.IsAuthenticated ) {
                String u = Context.User.Identity.Name;
                if ( !string.IsNullOrEmpty(u) ) {

                SetUserContextFromAuthenticationKey(u);
                }
            }
            

        }


        /// <summary>
        /// Parses a tab-separated key whose first field is a tag. IUC: [1] real session, [2] name,
        /// [3] identifier, [4] DisplayType name, [5] event session id, optional [6] instance. UPC:
        /// [1] user, [2] password, optional [3] instance. SUC: [1] session, optional [2] instance,
        /// optional [3] "nolock". GUEST carries no instance. Missing required fields or an unknown
        /// DisplayType name throw out of this method.
        /// </summary>
        private void SetUserContextFromAuthenticationKey(string userContextKey) {
            string[] splitKey = userContextKey.Split('\t');
            AbstractUserContext userContext = null;
            string name = null;
            string instanceName = null;
            // Sessions are locked by default; only an SUC key ending in "nolock" or a Windows
            // principal changes that decision below.
            bool lockSession = true;
            if (splitKey.Length > 0) {
                // An unknown tag leaves userContext, name and instanceName null, which then fails
                // the instance check when configuration is available.
                switch (splitKey[0]) {
                    case "IUC":
                        userContext = new ImpersonateUserContext() {
                            Type = UserIdentifierType.GROUP_DISTRIBUTION_NAME,
                            Identifier = splitKey[3],

                            RealUserContext = new SessionUserContext() { SessionValue = splitKey[1] },
                            ClientEventSessionId = splitKey[5],
                            DisplayType = (TorveNor.ServiceLayer.Services.Folder.DisplayType)Enum.Parse(typeof(TorveNor.ServiceLayer.Services.Folder.DisplayType), splitKey[4])
                        };
                        name = splitKey[2];
                        if(splitKey.Length > 6 && !string.IsNullOrEmpty(splitKey[6])) instanceName = splitKey[6];
                        break;
                    case "UPC": // Username/Password Combo
                        userContext = new PasswordCredentialsUserContext() {
                            UserID = splitKey[1],
                            Password = splitKey[2] 
                        };
                        name = splitKey[1];
                        if(splitKey.Length > 3 && !string.IsNullOrEmpty(splitKey[3])) instanceName = splitKey[3];
                        break;
                    case "SUC": // Session Username Combo
                        userContext = new SessionUserContext() {
                            SessionValue = splitKey[1]
                        };
                        name = splitKey[1];
                        if(splitKey.Length > 2 && !string.IsNullOrEmpty(splitKey[2])) instanceName = splitKey[2];
                        // e.g. "SUC\tS1\tMain\tnolock" gives session S1 on instance Main with
                        // lockSession false.
                        if (splitKey.Length > 3 && splitKey[3] == "nolock")
                            lockSession = false;
                        break;
                    case "GUEST":
                        userContext = new GuestUserContext();
                        name = "GUEST";
                        break;
                }
                if (userContext is SessionUserContext) {
                    // Session contexts echo their session value back in a DecisionsSessionID
                    // response cookie.
                    Response.Cookies.Add(new System.Web.HttpCookie("DecisionsSessionID", ((SessionUserContext)userContext).SessionValue));
                }
                // Valid instances are the default plus, in multi-instance mode, the configured
                // ones, all lower-cased. A missing instance is compared as "", so GUEST keys and
                // keys without an instance fail unless "" is listed. With no configuration the
                // check is skipped.
                var validInstanceNames = new List<string>();
                var config = ServerConfigurationClient.GetServerConfiguration(false, false);
                if (config != null)
                {
                    validInstanceNames.Add(config.DefaultInstanceName.ToLower());
                    if (config.IsMultiInstances)
                    {
                        validInstanceNames.AddRange(config.InstanceNames.Select(s => s.ToLower()));
                    }
                    // Case-insensitive by lower-casing, e.g. instance "MAIN" matches a default of
                    // "Main".
                    if(!validInstanceNames.Contains(instanceName == null ? "" : instanceName.ToLower()))
                    {
                        // On a rejected instance the forms cookie is dropped, the client is
                        // redirected to login, and Context.User is left unchanged.
                        FormsAuthentication.SignOut();
                        FormsAuthentication.RedirectToLoginPage();
                        return;
                    }
                }

                DecisionsIdentity ident = null;
                
                // A Windows principal keeps its Windows account name and always gets a locked
                // session, ignoring nolock.
                if (Context.User != null && Context.User is WindowsPrincipal)
                {
                    ident = new DecisionsIdentity(instanceName, Context.User.Identity.Name, userContext, true);
                }
                else {
                    ident = new DecisionsIdentity(instanceName, name, userContext, lockSession);
                }

                // Replaces the principal for the rest of this request only.
                Context.User = new DecisionsPrincipal(ident);
                if ( RunSetupClientFactory() ) ServiceClientsAspNetHelper.Setup(instanceName);
            }
            else {
                Context.User = null;
            }
        }

        /// <summary>
        /// Session is required, so requests without session state are untouched. The checks run in
        /// a fixed order, and a later one overwrites an earlier one:
        /// ForceMobile=true&amp;ForceHTML=true ends as NoSILVERLIGHT. Any value other than "true"
        /// (case-insensitive) clears the session entry but leaves any earlier ContextDisplayType
        /// cookie in place.
        /// </summary>
        protected void Application_PostAcquireRequestState(Object sender, EventArgs e) 
        {
            if(HttpContext.Current.Session != null)
            {
                // Check for forcehtml/forcemobile params.


            if (Request[FORCE_NO_SL_PARAMETER] != null)
                {
                    // The device is detected rather than forced: phone first (Mobile), then tablet
                    // (NoSLTablet), otherwise NoSILVERLIGHT.
                    if (Request[FORCE_NO_SL_PARAMETER].ToLower() == "true")
                    {
                        // check to see if it's a tablet or phone based on user agent
                        bool isMobile = ZalvoVia.Mvc.Host.Helpers.Helpers.IsMobileRequest(HttpContext.Current);
                        if (isMobile)
                        {
                            Session[BROWSER_DISPLAY_TYPE] = TorveNor.ServiceLayer.Services.Folder.DisplayType.Mobile;
                            // The cookie holds the enum's integer value as a decimal string, not
                            // its name.
                            var cookie = new HttpCookie("ContextDisplayType", ((int)TorveNor.ServiceLayer.Services.Folder.DisplayType.Mobile).ToString("d"));
                            Response.Cookies.Add(cookie);
                        }
                        else if (ZalvoVia.Mvc.Host.Helpers.Helpers.IsTablet(HttpContext.Current))
                        {
                            Session[BROWSER_DISPLAY_TYPE] = TorveNor.ServiceLayer.Services.Folder.DisplayType.NoSLTablet;
                            var cookie = new HttpCookie("ContextDisplayType", ((int)TorveNor.ServiceLayer.Services.Folder.DisplayType.NoSLTablet).ToString("d"));
                            Response.Cookies.Add(cookie);
                        }
                        else
                        {
                            Session[BROWSER_DISPLAY_TYPE] = TorveNor.ServiceLayer.Services.Folder.DisplayType.NoSILVERLIGHT;
                            var cookie = new HttpCookie("ContextDisplayType", ((int)TorveNor.ServiceLayer.Services.Folder.DisplayType.NoSILVERLIGHT).ToString("d"));
                            Response.Cookies.Add(cookie);
                        }
                    } else
                    {
                        Session[BROWSER_DISPLAY_TYPE] = null;
                    }
                }

				// Forces Mobile regardless of user agent.
				if (Request[FORCE_MOBILE_PARAMETER] != null)
                {
                    if (Request[FORCE_MOBILE_PARAMETER].ToLower() == "true")
                    {
                        Session[BROWSER_DISPLAY_TYPE] = TorveNor.ServiceLayer.Services.Folder.DisplayType.Mobile;
                        var cookie = new HttpCookie("ContextDisplayType", ((int)TorveNor.ServiceLayer.Services.Folder.DisplayType.Mobile).ToString("d"));
                        Response.Cookies.Add(cookie);
                    } else
                    {
                        Session[BROWSER_DISPLAY_TYPE] = null;
                    }
                }

                // Forces NoSLTablet regardless of user agent.
                if (Request[FORCE_TABLET_PARAMETER] != null)
                {
                    if (Request[FORCE_TABLET_PARAMETER].ToLower() == "true")
                    {
                        Session[BROWSER_DISPLAY_TYPE] = TorveNor.ServiceLayer.Services.Folder.DisplayType.NoSLTablet;
                        var cookie = new HttpCookie("ContextDisplayType", ((int)TorveNor.ServiceLayer.Services.Folder.DisplayType.NoSLTablet).ToString("d"));
                        Response.Cookies.Add(cookie);
                    }
                    else
                    {
                        Session[BROWSER_DISPLAY_TYPE] = null;
                    }
                }

                // Forces NoSILVERLIGHT regardless of user agent.
                if (Request[FORCE_HTML_PARAMETER] != null)
                {
                    if (Request[FORCE_HTML_PARAMETER].ToLower() == "true")
                    {
                        Session[BROWSER_DISPLAY_TYPE] = TorveNor.ServiceLayer.Services.Folder.DisplayType.NoSILVERLIGHT;
                        var cookie = new HttpCookie("ContextDisplayType", ((int)TorveNor.ServiceLayer.Services.Folder.DisplayType.NoSILVERLIGHT).ToString("d"));
                        Response.Cookies.Add(cookie);
                    }
                    else
                    {
                        Session[BROWSER_DISPLAY_TYPE] = null;
                    }
                }

                // Forces HTMLWithSLRuntimeForms; checked last, so it wins over every other Force*
                // parameter sent with it.
                if (Request[FORCE_HTML_WITH_SL] != null)
                {
                    if (Request[FORCE_HTML_WITH_SL].ToLower() == "true")
                    {
                        Session[BROWSER_DISPLAY_TYPE] = TorveNor.ServiceLayer.Services.Folder.DisplayType.HTMLWithSLRuntimeForms;
                        var cookie = new HttpCookie("ContextDisplayType", ((int)TorveNor.ServiceLayer.Services.Folder.DisplayType.HTMLWithSLRuntimeForms).ToString("d"));
                        Response.Cookies.Add(cookie);
                    }
                    else
                    {
                        Session[BROWSER_DISPLAY_TYPE] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Renders unhandled errors through PageController instead of the default error page; the
        /// exception rides in route data and may be null if none was recorded.
        /// </summary>
        protected void Application_Error(Object sender, EventArgs e)
        {
            Exception exception = Server.GetLastError();

            // Clearing first stops ASP.NET from also producing its own error response.
            Server.ClearError();
            
            RouteData routeData = new RouteData();
            routeData.Values.Add("controller", "Error");
            routeData.Values.Add("action", "CommonErrorPage");
            routeData.Values.Add("exception", exception);

            // The controller is instantiated and executed directly, so the "Error" controller
            // value is not used to route the request.
            IController errorController = new PageController();
            errorController.Execute(new RequestContext(new HttpContextWrapper(System.Web.HttpContext.Current), routeData));
         
        }

        /// <summary>
        /// Registers the bundles used by the mobile views; views reference each one by its virtual
        /// path. Some scripts, such as jquery.menu.js, are included in more than one bundle.
        /// </summary>
        private void RegisterMobileBundles(BundleCollection bundles)  
        {
            bundles.Add(new ScriptBundle("~/bundles/combinedjsRunAction").Include(
                            "~/Scripts/Decisions.FormHelper.js",
                            "~/Scripts/Decisions.Control.js",
                            "~/Scripts/Decisions.Layout.js",
                            "~/Scripts/DigitsEditor/jquery.numeric.js",
                            "~/Scripts/Decisions.Components.js",
                            "~/Scripts/local_events.js",
                            "~/Scripts/Decisions.Container.Helper.js",
                            "~/Scripts/jquery.jstree.js"));

            bundles.Add(new ScriptBundle("~/bundles/combinedjsCommon").Include(
                         "~/Scripts/Lib/Decisions/DataTypes.js",
                         "~/Scripts/jquery.mobile-1.3.0.js",
                         "~/Scripts/jquery.unobtrusive-ajax.js",
                         "~/Scripts/jquery.cookie.js",
                         "~/Scripts/pubsub.js",
                         "~/Scripts/Decisions.NavigationItemStorage.js",
                         "~/Scripts/Decisions.ClientEvents.js",
                         "~/Scripts/site.js",
                         "~/Scripts/navigation-mobile.js",
                         "~/Scripts/actionhandlers.js",
                         "~/Scripts/jquery.menu.js",
                         "~/Scripts/Decisions.Logging.js",
                         "~/Scripts/JqueryExtentions.js"));


            bundles.Add(new ScriptBundle("~/bundles/combinedjsformobilemvc").Include(
                         "~/Scripts/jquery.mousewheel.js",
                         "~/Scripts/jquery.menu.js",
                         "~/Scripts/init.js",
                         "~/Scripts/Decisions.Logging.js",
                         "~/Scripts/Decisions.Layout.js",
                         "~/Scripts/Decisions.Components.js",
                         "~/Scripts/local_events.js",
                         "~/Scripts/Decisions.Container.Helper.js",
                         "~/Scripts/jquery.unobtrusive-ajax.js"));


            bundles.Add(new ScriptBundle("~/bundles/combinedjsformobile").Include(
                         "~/Scripts/DigitsEditor/jquery.numeric.js",
                         "~/Scripts/jquery.mobile-1.3.0.js",
                         "~/Scripts/jquery.cookie.js",
                         "~/Scripts/pubsub.js",
                         "~/Scripts/Decisions.NavigationItemStorage.js",
                         "~/Scripts/jquery.linq.min.js",
                         "~/Scripts/Decisions.ClientEvents.js",
                         "~/Scripts/site.js",
                         "~/Scripts/navigation-mobile.js",
                         "~/Scripts/actionhandlers.js",
                         "~/Scripts/jquery.jstree.js"));
            
            bundles.Add(new ScriptBundle("~/bundles/combinedjsformobilejqueryui").Include(
                         "~/Scripts/jQuery.UI/jquery-ui-1.10.4.custom.js",
                         "~/Scripts/jquery.dialog.extra.js"));

            // Style bundles for the mobile RunAction, common and login pages, paired with the
            // script bundles above.
            bundles.Add(new StyleBundle("~/Content/combinedcssRunAction").Include("~/Content/jquery.autocomplete.css",
                                     "~/Content/jstree-default.css",
                                     "~/Content/jqGrid/ui.jqgrid.css"));

            bundles.Add(new StyleBundle("~/Content/combinedcssCommon").Include( "~/Content/jQuery.UI/jquery-ui.css",
                                                                                "~/Content/jquery.mobile-1.3.0.css",
                                                                                "~/Content/jquery.mobile.structure-1.3.0.css"));

            bundles.Add(new StyleBundle("~/Content/combinedcssformobile").Include( "~/Content/jQuery.UI/jquery-ui.css",
                                                                                   "~/Content/jquery.mobile-1.3.0.css",
                                                                                   "~/Content/jquery.mobile.structure-1.3.0.css",
                                                                                   "~/Content/jquery.autocomplete.css",
                                                                                   "~/Content/jstree-default.css"));

            bundles.Add(new StyleBundle("~/Content/loginCssForMobile").Include( "~/Content/jquery.mobile-1.3.0.css",
                                                                                "~/Content/jquery.mobile.structure-1.3.0.css",
                                                                                "~/Content/jquery.mobile.theme-1.3.0.css"));

            bundles.Add(new ScriptBundle("~/bundles/loginJavascriptsForMobile").Include("~/Scripts/jquery.mobile-1.3.0.js",
                        "~/Scripts/jquery.validate.js",
                        "~/Scripts/jquery.validate.unobtrusive.js",
                        "~/Scripts/jquery.unobtrusive-ajax.js"));

        }

        /// <summary>
        /// Builds each bundle, then adds only the ones passed to bundles.Add; a bundle that is
        /// built but never added is not served.
        /// </summary>
        public static void RegisterBundles(BundleCollection bundles)
        {
            // IncludeDirectory without a subdirectory flag takes only the .css files directly in
            // ~/Content.
            var allCssBundle = new StyleBundle("~/Content/bundledcss").IncludeDirectory("~/Content", "*.css");

            var jquerycss = new StyleBundle("~/Content/jquerybundledcss").Include(
                                                                         "~/Content/jquery-ui-1.8.16.custom.css",
                                                                         "~/Content/jQuery.UI/jquery-ui.css",
                                                                         "~/Content/jquery.ui.theme.css",
                                                                         "~/Content/jqGrid/ui.jqgrid.css");

            var commoncss = new StyleBundle("~/Content/commonbundledcss").Include( 
                                                                         "~/Content/jquery-ui-1.8.16.custom.css",
                                                                         "~/Content/jquery.ui.spinner.css",
                                                                         "~/Content/token-input-facebook.css",
                                                                         "~/Content/jquery.ui.theme.css",
                                                                         "~/Content/jQuery.UI/jquery-ui.css",
                                                                         "~/Content/jqGrid/ui.jqgrid.css",
                                                                         "~/Content/jquery.autocomplete.css");

            var jqgridLocaljs = new ScriptBundle("~/Scripts/jqgridLocaljs").Include(  "~/Scripts/jqGrid/grid.locale-en.js");
            var jqgridSourcejs = new ScriptBundle("~/Scripts/jqgridSourcejs").Include(  "~/Scripts/jqGrid/jquery.jqGrid.src.js");
            var jqgridFluidjs = new ScriptBundle("~/Scripts/jqgridFluidjs").Include( "~/Scripts/jqGrid/jquery.jqGrid.fluid.js");
            var jqgridHelperjs = new ScriptBundle("~/Scripts/jqgridHelperjs").Include("~/Scripts/jqGrid/jqgrid.helper.js");
            
            // The bundle's virtual path itself ends in ".js", so it is requested by that name.
            var jquerycontainer = new ScriptBundle("~/Scripts/jqueryhistory.js").Include(
                                                            "~/Scripts/jquery.history.js");

            var pubsubjs = new ScriptBundle("~/Scripts/pubsubjs").Include(
                                                             "~/Scripts/pubsub.js");

            var Decisionsclienteventsjs = new ScriptBundle("~/Scripts/DecisionsClientEventsjs").Include(
                                                             "~/Scripts/Decisions.ClientEvents.js");

            var actionhandlersjs = new ScriptBundle("~/Scripts/actionhandlersjs").Include(
                                                             "~/Scripts/actionhandlers.js");

            var datatypesjs = new ScriptBundle("~/Scripts/datatypejs").Include(
                                                             "~/Scripts/Lib/Decisions/DataTypes.js");

            var jquerynumjs = new ScriptBundle("~/Scripts/jquerynumjs").Include(
                                                             "~/Scripts/DigitsEditor/jquery.numeric.js");



            var reporthelperjs = new ScriptBundle("~/Scripts/reporthelperjs").Include(
                                                             "~/Scripts/report-helper.js");

            var navigationjs = new ScriptBundle("~/Scripts/navigationjs").Include(
                                                             "~/Scripts/navigation.js");
                                                            

            var matrixhelperjs = new ScriptBundle("~/Scripts/matrixhelperjs").Include(
                                                             "~/Scripts/matrix_helper.js");
            var DecisionsLayoutComponentjs = new ScriptBundle("~/Scripts/DecisionsLayoutComponentjs").Include(
                                                             "~/Scripts/Decisions.Layout.js",
                                                             "~/Scripts/Decisions.Components.js"
                                                                );
            var DecisionsComponentsjs = new ScriptBundle("~/Scripts/DecisionsComponentsjs").Include(
                                                             "~/Scripts/Decisions.Components.js",
                                                                "~/Scripts/Decisions.Container.Helper.js");

            var local_EventsDecisionsContainerHelperjs = new ScriptBundle("~/Scripts/Local_EventsDecisionsContainerHelperjs").Include(
                                                             "~/Scripts/local_events.js",
                                                             "~/Scripts/Decisions.Container.Helper.js");

            // The four jqGrid scripts also served as one bundle, besides the separate per-file
            // bundles above.
            var jqgridbundlejs = new ScriptBundle("~/Scripts/jqgridbundlejs").Include(
                                                                        "~/Scripts/jqGrid/grid.locale-en.js",
                                                                        "~/Scripts/jqGrid/jquery.jqGrid.src.js",
                                                                        "~/Scripts/jqGrid/jquery.jqGrid.fluid.js",
                                                                        "~/Scripts/jqGrid/jqgrid.helper.js");


            var ckEditorbundlejs = new ScriptBundle("~/Scripts/ckEditorbundlejs").Include(
                                                                        "~/Scripts/CKEditor/ckeditor.js",
                                                                        "~/Scripts/CKEditor/config.js",
                                                                        "~/Scripts/CKEditor/build-config.js",
                                                                        "~/Scripts/CKEditor/lang/en.js");


            // Core jQuery stack served as one bundle.
            var commonbundlejs = new ScriptBundle("~/Scripts/commonbundlejs").Include(   
                                                                        "~/Scripts/jquery-1.10.2.min.js",
                                                                        "~/Scripts/jquery.helper.js",
                                                                        "~/Scripts/jQuery.UI/jquery-ui.js",
                                                                        "~/Scripts/jquery.mousewheel.js",
                                                                        "~/Scripts/jquery.cookie.js",
                                                                        "~/Scripts/jquery.history.js",
                                                                        "~/Scripts/jquery.jstree.js",
                                                                        "~/Scripts/jquery.menu.js",
                                                                        "~/Scripts/jquery.dialog.extra.js"
                                                                        );


            // The wildcard takes every .js file in ~/Scripts/Lib/Decisions, including
            // DataTypes.js.
            var DecisionsApijs = new ScriptBundle("~/Scripts/decisionsapijs").Include("~/Scripts/Lib/Decisions/*.js");

            bundles.Add(DecisionsComponentsjs);
            bundles.Add(DecisionsLayoutComponentjs);
            
            bundles.Add(Decisionsclienteventsjs);
           bundles.Add(local_EventsDecisionsContainerHelperjs);
            bundles.Add(allCssBundle);
            bundles.Add(jquerycss);
            bundles.Add(jquerycontainer);
            bundles.Add(pubsubjs);
            bundles.Add(jqgridLocaljs);
            bundles.Add(jqgridSourcejs);
            bundles.Add(jqgridFluidjs);
            bundles.Add(jqgridHelperjs);

            bundles.Add(commonbundlejs);
            
            bundles.Add(DecisionsApijs);
            bundles.Add(jqgridbundlejs);
            bundles.Add(ckEditorbundlejs);
            bundles.Add(commoncss);

            // Prefix wildcards pick up every jquery.mobile file in the folder, CSS and scripts
            // respectively.
            bundles.Add(new StyleBundle("~/Content/mobilecss").Include( "~/Content/jquery.mobile*"));
            bundles.Add(new ScriptBundle("~/bundles/jquerymobile").Include("~/Scripts/jquery.mobile*"));
            
        }


        /// <summary>
        /// Swaps the built-in mobile display mode for one named MOBILE_VIEW_NAME at index 0,
        /// checked first, whose condition excludes iPads. For a matching phone request to view
        /// Index, Index.Mobile.cshtml is tried before Index.cshtml.
        /// </summary>
        private static void EvaluateDisplayMode()
        {
            // Remove the currently registered mobile feature
            var originalMobileCapability = DisplayModeProvider.Instance.Modes.FirstOrDefault(x => x.DisplayModeId == DisplayModeProvider.MobileDisplayModeId);

            if (originalMobileCapability != null)
            {
                DisplayModeProvider.Instance.Modes.Remove(originalMobileCapability);
            }
            
            //insert the mobile sniffer provider at the highest precedence (the first one checked)
            DisplayModeProvider.Instance.Modes.Insert(0, new DefaultDisplayMode(MOBILE_VIEW_NAME)
                                                        {
                                                            ContextCondition = ctx => ZalvoVia.Mvc.Host.Helpers.Helpers.IsMobileNotIpad(ctx.ApplicationInstance.Context)
                                                        });
        }
        /// <summary>
        /// Returns false only when the text from the last '.' to the end of the absolute URI,
        /// lower-cased, is exactly one of the listed extensions. ".../site.CSS" gives ".css" and
        /// returns false. "site.js?v=2" gives ".js?v=2" and returns true. If the only dot is in the
        /// host name, the tail runs to the end of the URI and matches nothing.
        /// </summary>
        private bool RunSetupClientFactory() {
            string[] skipFiles = { ".png", ".jpg", ".css", ".js", ".gif", ".bmp" };
            string url = Request.Url.AbsoluteUri;

            bool RunSetup = true;
            if(url.LastIndexOf(".") > 0)
            {
                var ext = url.Substring(url.LastIndexOf('.'),url.Length - url.LastIndexOf('.'));
                if(!string.IsNullOrEmpty(ext) && skipFiles.Contains(ext.ToLower()))
                {
                    RunSetup = false;
                }
            }
            return RunSetup;
        }
        /// <summary>ThemeController.Index's output is cached per theme: the one asked for, else the user's, and its mobile variant.</summary>
        public override string GetVaryByCustomString(HttpContext context, string custom) {
            // e.g. themeName "Dark" on a phone gives "Dark.mobile"; without the parameter the
            // user's portal theme name is used. Any other custom string falls through to the base
            // implementation.
            if (custom == "themeName")
                return (context.Request["themeName"] ?? UserSpecificCache.GetUserPortalThemeName()) + (ZalvoVia.Mvc.Host.Helpers.Helpers.IsMobileNotIpad(context) ? ".mobile" : "");
            return base.GetVaryByCustomString(context, custom);
        }

        /// <summary>
        /// Drops the account id that UserSpecificCache keeps for the ending session.
        /// </summary>
        protected void Session_End(Object sender, EventArgs e) {
            UserSpecificCache.RemoveAccountIdForSession();
        }
    }

}
