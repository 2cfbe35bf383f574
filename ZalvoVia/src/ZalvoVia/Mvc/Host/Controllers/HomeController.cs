/*
 * Builds the web portal's pages and the standalone hosts for an assignment, a page, a flow, a
 * report or a rule. Index is the main path: it resolves the current folder, collects the root
 * folders and navigation items, merges global and folder actions, and chooses which page of the
 * folder to open, all into one IndexViewModel. The instance fields root, items and
 * rootCustomNodesCount are filled while Index runs (through GetRootFolders, LoadWellKnownFolder
 * and LoadNavigationItems) and are then copied into ViewBag, so they must be reset before the
 * folder tree is built. The impersonation methods swap the user context and rewrite both the
 * forms-authentication cookie and the DecisionsSessionID cookie. Static helpers build the
 * comma-separated Silverlight init parameters and the portal base URL from the current request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TorveNor;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;
using System.ServiceModel;
using System.Web.UI;
using System.ComponentModel;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Actions.Common;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Services.Folder;
using Newtonsoft.Json;
using Welnotec.Core;
using System.Web.Security;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Models;
using ZalvoVia.Mvc.Host.Models.Home;
using ZalvoVia.MVC.Host.Models.Home;
using TorveNor.ServiceLayer.Utilities;
using ZalvoVia.Mvc.Host.Controllers;
using ZalvoVia.Security;
using TorveNor.ServiceLayer.Services.Portal;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.Flow;
using TorveNor.Utilities;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using Helpers = ZalvoVia.Mvc.Host.Helpers;
using DisplayType = TorveNor.ServiceLayer.Services.Folder.DisplayType;
namespace ZalvoVia.MVC.Host.Controllers
{
    /// <summary>
    /// Holds per-request navigation state in instance fields, so the methods that read items or
    /// root depend on Index having reset and filled them first.
    /// </summary>
    public class HomeController : DecisionsController
    {
        /// <summary>
        /// Chooses how the folder argument of Index is resolved: Path looks the folder up by its
        /// full path, and Id or Default treat it as a folder id.
        /// </summary>
        public enum FolderNavType
        {
            Default, Path, Id
        }

        /// <summary>
        /// Prefix put in front of a folder's FullPath to form the tree link, for example "~/Path/"
        /// plus "Root/Sales" gives "~/Path/Root/Sales".
        /// </summary>
        public const string FolderNavigationUrlPrefix = "~/Path/";
        public const string DesignerViewName = "Designer View";
        /// <summary>
        /// Static and mutable, so a change applies to every request; it names the page opened in
        /// the startup popup when the user has startup assignments.
        /// </summary>
        public static string StartupAssignmentsPageName = "Startup Assignments";
        /// <summary>
        /// Read by LoadNavigationItems to drop the folder with id "APP STORE FOLDER", and passed to
        /// the view through ViewBag.
        /// </summary>
        public static bool ShowAppStoreNode = true;
        /// <summary>
        /// Parent node for the well-known home folder; Index replaces it on each call before
        /// GetRootFolders runs.
        /// </summary>
        private FolderNavigationItem root;
        /// <summary>
        /// Navigation items keyed by folder id, filled by GetRootFolders and reused by
        /// GetNavigationItemById so a folder already seen yields the same node object.
        /// </summary>
        public Dictionary<string, FolderNavigationItem> items = new Dictionary<string, FolderNavigationItem>();
        /// <summary>
        /// Number of custom nodes put ahead of the real root folders: 1 when the home folder is
        /// shown, otherwise 0.
        /// </summary>
        private int rootCustomNodesCount;

        /// <summary>
        /// Builds the main portal view; a FolderId in the parameters overrides the folder argument
        /// and forces lookup by id.
        /// </summary>
        [DecisionsAuthorize]
        public ActionResult Index(FolderNavType nav = FolderNavType.Default, string folder = null, HomeIndexParameters parameter = null)
        {
            string pageName = string.Empty;
            if (parameter != null && !string.IsNullOrEmpty(parameter.FolderId))
            {
                folder = parameter.FolderId;
                nav = FolderNavType.Id;
            }

            // ViewBag setup runs first so InitParams and IsMobileRequest reach both the mobile and
            // the desktop view.
            InitializeViewBag();
            // The navigation dictionary is cleared before the tree is rebuilt so items from an
            // earlier call on this instance cannot reappear.
            items.Clear();
            var model = new IndexViewModel(parameter == null ? null : parameter.Chrome);
            model.UrlParameters = parameter;

            if (parameter != null)
                pageName = parameter.PageName;
            // Page names reach the URL in the encoded form made by GetEncodedPageName, so they are
            // decoded before being compared with page names.
            pageName = GetDecodedPageName(pageName);
            // Must exist before GetRootFolders, because LoadWellKnownFolder records this node's
            // FolderId as a virtual parent of the home folder.
            root = new FolderNavigationItem { Label = "Root", IsWellKnownNode = true };

            var portalSettings = ServerCache.GetPortalSettings();

            if (portalSettings != null)
            {
                // Copies two portal settings into static fields of MvcApplication, so they affect
                // the whole application and not only this request.
                MvcApplication.showSpinnerForFlowRuntime = portalSettings.ShowSpinnerForFlowRuntime;
                MvcApplication.ShowDeveloperLevelErrors = portalSettings.ShowDeveloperLevelErrors;
            }
            
            List<FolderForTreeViewModel> folders = new List<FolderForTreeViewModel>();
            
            var account = UserSpecificCache.GetCurrentAccount();

            var portalSetup = new UserPortalSetupInfo();
            portalSetup.UserAccount = account;

            portalSetup.AccountsCanImpersonate = UserSpecificCache.GetAccountIdsICanImpersonate();
            portalSetup.UseTimeZoneTranslation = ServerCache.GetDecisionsSettings().UseTimeZoneTranslation;
            
            model.PortalSetupInfo = portalSetup;

            // Resolves model.CurrentFolder from the folder argument, then falls back through the
            // account's default folder, the home folder and the folder list.
            SetCurrentFolder(account, folder, nav, folders, model);

            // Left null when no folder was resolved; the desktop branch below only reads it inside
            // the CurrentFolder check.
            model.CurrentFolderView = model.CurrentFolder != null ? SessionSpecificCache.GetFolderViewData(model.CurrentFolder.FolderID) : null;
            
            // Mobile requests return early with folders and portal setup only, so they get no
            // actions, no page selection and no navigation items in ViewBag.
            if (IsMobileRequest)
            {
                folders.AddRange(GetRootFolders(portalSettings, account));
                
                model.PortalSetup =
                    GeneratePortalSetUpInformationForUser(
                        account,
                        parameter != null && parameter.RunActionsInNewWindow
                    );
                model.Folders = GetFilterFolder(folders);
                model.ThemeFilePath = GenerateThemeData();
                model.CurrentPageName = pageName;

                return View(model);
            }
            
            folders.AddRange(GetRootFolders(portalSettings, account));


            // Everything about actions and the page to open depends on a resolved folder; without
            // one the view gets neither.
            if (model.CurrentFolder != null)
            {
                List<ActionsWrapper> actions = new List<ActionsWrapper>();
                var context = ContextHolder.GetCurrentUserContext();
                // Global action headers come first and the folder's own action headers follow, all
                // wrapped in one ActionsWrapper with Order 1.
                var actionHeaders = ServiceHolder.CommonActionService.GetGlobalActionHeaders(context, new EntityActionType[] { default(EntityActionType) });
                var list = new List<ActionHeader>();
                list.AddRange(actionHeaders);
                list.AddRange(model.CurrentFolderView.ActionHeaders);
                actions.Add(new ActionsWrapper { ActionsHeader = list.ToArray(), Order = 1 });
                model.Actions = actions.ToArray();

                // For a folder below the top level that is not the user's home folder and is not
                // already one of the root entries, the chain of parents is loaded so the tree can
                // be expanded down to it.
                if (model.CurrentFolder.NestingLevel > 1)
                {
                    
                    if (string.IsNullOrEmpty(account.HomeFolderID) || model.CurrentFolder.FolderID != account.HomeFolderID)
                    {
                        var count = folders.Count(f => f.FolderForTree.FolderID == model.CurrentFolder.FolderID);
                        if (count == 0)
                        {
                            LoadParentOfCurrentFolder(model.CurrentFolderView, folders);                            
                        }
                    }
                }
                // Only pages whose DisplayType list contains the current context's display type
                // can be chosen as the page to run or the default page.
                model.FilteredPages = model.CurrentFolderView.Pages.Where(s => s.DisplayType.Contains(context.DisplayType)).ToArray();

                // Requested page matched case-insensitively by ViewPageName among the filtered
                // pages; a blank name yields null.
                var pageForRun = !string.IsNullOrWhiteSpace(pageName) ? model.FilteredPages.FirstOrDefault(p => string.Equals(pageName, p.ViewPageName, StringComparison.OrdinalIgnoreCase)): null;
                // Default page of the folder, matched the same way, or null when the folder names
                // no default page or it is filtered out.
                var pageForDefault =
                    !string.IsNullOrWhiteSpace(model.CurrentFolderView.DefaultPageName)
                        ? model.FilteredPages.FirstOrDefault(p =>
                            string.Equals(model.CurrentFolderView.DefaultPageName, p.ViewPageName,
                                StringComparison.OrdinalIgnoreCase))
                        : null;
                var htmlpPortalSetting = ServerCache.GetHTMLPortalSettings();
                // When HTML portal settings define a Silverlight prefix or suffix, the requested
                // name is stripped of them and the page is marked as a Silverlight page.
                if (!string.IsNullOrWhiteSpace(pageName))
                {
                    if (htmlpPortalSetting != null)
                    {
                        // Prefix is only removed when it starts the name: with prefix "SL_" the
                        // name "SL_Orders" gives startPos 0 and becomes "Orders".
                        var startPos = !string.IsNullOrWhiteSpace(htmlpPortalSetting.SilverlightPageNamePrefix) ? pageName.IndexOf(htmlpPortalSetting.SilverlightPageNamePrefix, StringComparison.OrdinalIgnoreCase) : -1;
                        if (startPos == 0)
                        {
                            pageName = pageName.Substring(!string.IsNullOrWhiteSpace(htmlpPortalSetting.SilverlightPageNamePrefix) ? htmlpPortalSetting.SilverlightPageNamePrefix.Length : 0);
                        }
                        var endPos = !string.IsNullOrWhiteSpace(htmlpPortalSetting.SilverlightPageNameSuffix) ? pageName.IndexOf(htmlpPortalSetting.SilverlightPageNameSuffix, StringComparison.OrdinalIgnoreCase) : -1;
                        // When the suffix is found after the first character, the suffix's length
                        // is cut from the end of the name.
                        if (endPos > 0 && endPos  < pageName.Length)
                        {
                            pageName = pageName.Substring(0,  pageName.Length - (!string.IsNullOrWhiteSpace(htmlpPortalSetting.SilverlightPageNameSuffix) ? htmlpPortalSetting.SilverlightPageNameSuffix.Length : 0));
                        }
                        if (startPos == 0 || endPos == pageName.Length - (!string.IsNullOrWhiteSpace(htmlpPortalSetting.SilverlightPageNameSuffix) ? htmlpPortalSetting.SilverlightPageNameSuffix.Length : 0))
                        {
                            model.IsSLPage = true;
                        }
                        
                    }
                }
                // A requested name that matches no filtered page, with Silverlight shown, is
                // searched again among all pages of the folder regardless of display type.
                if (pageName != null && pageForRun == null && Helpers.Helpers.ShowSilverlight())
                {
                    var pageForOpen = !string.IsNullOrWhiteSpace(pageName)
                        ? model.CurrentFolderView.Pages.FirstOrDefault(p =>
                            string.Equals(pageName, p.ViewPageName, StringComparison.OrdinalIgnoreCase))
                        : null;

                    // A match in the unfiltered list opens the requested page as a Silverlight
                    // page; otherwise the folder's default page is used.
                    if (pageForOpen != null)
                    {
                        model.CurrentPageName = pageName;
                        model.IsSLPage = true;
                    }
                    else
                    {
                        // Falls back to the folder's DefaultPageName text when no filtered page
                        // carries that name.
                        model.CurrentPageName = pageForDefault != null
                            ? pageForDefault.ViewPageName
                            : model.CurrentFolderView.DefaultPageName;

                        // Page id is the configuration storage id for Silverlight pages and the
                        // literal "undefined" for any other page or when none was found.
                        model.CurrentPageId = pageForDefault is SilverlightPortalPage
                            ? ((SilverlightPortalPage) pageForDefault).ConfigurationStorageID
                            : "undefined";
                        model.IsSLPage = false;
                        
                    }
                }
                else
                {

                    // Requested page wins, then the filtered default page, then the folder's
                    // DefaultPageName text.
                    model.CurrentPageName = pageForRun != null
                        ? pageForRun.ViewPageName
                        : pageForDefault != null
                            ? pageForDefault.ViewPageName
                            : model.CurrentFolderView.DefaultPageName;

                    model.CurrentPageId = pageForRun != null
                        ? (pageForRun is SilverlightPortalPage ? ((SilverlightPortalPage) pageForRun).ConfigurationStorageID : "undefined")
                        : pageForDefault is SilverlightPortalPage ? ((SilverlightPortalPage) pageForDefault).ConfigurationStorageID : "undefined";

                    model.IsSLPage = false;
                }
            }

            model.ThemeFilePath = GenerateThemeData();
            // Home folder is looked up from the account even when the current folder came from
            // elsewhere.
            model.HomeFolder = UserSpecificCache.GetUserHomeFolder(account.HomeFolderID);
            model.PortalSetup =
                GeneratePortalSetUpInformationForUser(
                    account,
                    parameter != null && parameter.RunActionsInNewWindow
                );
            // Only folders available for the current display type go to the view.
            model.Folders = GetFilterFolder(folders);
            // Exposes the navigation nodes gathered by GetRootFolders in dictionary order, one per
            // distinct folder id.
            ViewBag.NavigationItems = items.Select(folderNavigationItem => folderNavigationItem.Value).ToArray();
            ViewBag.ShowAppStoreNode = ShowAppStoreNode;
            ViewBag.RootCustomNodesCount = rootCustomNodesCount;
            ViewBag.ShowSilverlight = IsShowSilverlight;
            return View("Index", model);
        }

        /// <summary>
        /// Drops folders whose FolderForTree reports it is not available for the current display
        /// type; the result is lazy.
        /// </summary>
        private IEnumerable<FolderForTreeViewModel> GetFilterFolder(IEnumerable<FolderForTreeViewModel> folders)
        {
            return folders.Where(s => s.FolderForTree.AvailableForDisplayType);
        }
        /// <summary>
        /// Makes a page name safe for a URL segment by replacing "/", "." and "&amp;" with tilde
        /// and pipe tokens, for example "a/b.c" becomes "a~|~b|~|c".
        /// </summary>
        private static string GetEncodedPageName(string pageName)
        {
            if (!string.IsNullOrEmpty(pageName))
                pageName =
                    pageName.Replace("/", "~|~")
                        .Replace(".", "|~|")
                        .Replace("&", "||~");
            return pageName;
        }
        /// <summary>
        /// Reverses GetEncodedPageName token by token, so "a~|~b|~|c" becomes "a/b.c"; null and
        /// empty names come back unchanged.
        /// </summary>
        public static string GetDecodedPageName(string pageName)
        {
            if (!string.IsNullOrEmpty(pageName))
                pageName = pageName.Replace("~|~", "/").Replace("|~|", ".").Replace("||~","&");
            return pageName;
        }
        /// <summary>
        /// Switches the session to the given account while keeping the real user's context inside
        /// the impersonation context.
        /// </summary>
        public bool ImpersonateAccount(string accountId)
        {
            DisplayType displayType = DisplayType.Desktop;
            // Display type comes from the ContextDisplayType cookie; with no cookie it stays
            // Desktop, and a value that does not parse leaves the enum's zero value because
            // Enum.TryParse resets its out argument.
            var cookie = System.Web.HttpContext.Current.Request.Cookies["ContextDisplayType"];
            string cookieName;
            if (cookie != null)
            {
                cookieName = cookie.Value;
                Enum.TryParse<DisplayType>(cookieName, out displayType);
            }

            var newImpersonateUserContext = new ImpersonateUserContext
            {
                Type = UserIdentifierType.AccountId,
                Identifier = accountId,
                RealUserContext = ContextHolder.GetCurrentUserContext(),
                ClientEventSessionId = Guid.NewGuid().ToString(),
                DisplayType = displayType
            };
            // Session caches are cleared before the context changes so data loaded for the real
            // user is not served to the impersonated one.
            SessionSpecificCache.ClearSessionDataForMe();
            ContextHolder.SetImpersonationUserContext(newImpersonateUserContext);
            // Read after SetImpersonationUserContext, so this is the session value of the new
            // impersonation context.
            var sessionValue = AccountUtilities.GetSessionValueForUserContext(ContextHolder.GetCurrentUserContext()).SessionValue;
            // Auth cookie name is a tab-separated record tagged "IUC": real session value,
            // impersonated session value, account id, display type, client event session id and
            // instance name; false makes the cookie non-persistent.
            FormsAuthentication.SetAuthCookie(
                string.Format("IUC\t{0}\t{1}\t{2}\t{3}\t{4}\t{5}",
                    ((SessionUserContext)newImpersonateUserContext.RealUserContext).SessionValue,
                    sessionValue,
                    accountId,
                    displayType,
                    newImpersonateUserContext.ClientEventSessionId,
                    ServiceClientFactory.InstanceName),
                false);
            // Puts the impersonated session value in the DecisionsSessionID cookie so later
            // requests use the new session.
            Response.Cookies.Add(new HttpCookie("DecisionsSessionID", sessionValue));
            return true;
        }

        /// <summary>
        /// Returns to the real user's session; when the current context is not an impersonation
        /// context only the caches are cleared and impersonation is stopped.
        /// </summary>
        public bool CancelImpersonation()
        {
            SessionSpecificCache.ClearSessionDataForMe();
            if (ContextHolder.GetCurrentUserContext() is ImpersonateUserContext)
            {
                var sessionValue = (
                    (ContextHolder.GetCurrentUserContext() as ImpersonateUserContext).RealUserContext as
                        SessionUserContext).SessionValue;
                // Auth cookie is rewritten as a "SUC" record holding the real user's session value
                // and the instance name, the same layout without the impersonation fields.
                FormsAuthentication.SetAuthCookie(
                    string.Format("SUC\t{0}\t{1}", sessionValue, ServiceClientFactory.InstanceName),
                    false);
                Response.Cookies.Add(new HttpCookie("DecisionsSessionID", sessionValue));
            }
            ContextHolder.StopImpersonation();
            return true;
        }

        /// <summary>
        /// Copies the portal settings the client needs into a new setting object and adds
        /// user-specific values such as the startup popup and the display name.
        /// </summary>
        private UserPortalSettingInformation GeneratePortalSetUpInformationForUser(Account account, bool runActionsInNewWindow = false)
        {
            var UserPortalSetupInformation = new UserPortalSettingInformation();
            UserPortalSetupInformation.Settings = new MvcPortalSetting();
            var portalSettings = ServerCache.GetPortalSettings();
            UserPortalSetupInformation.Settings.IsShowDevelopmentAction = portalSettings.ShowDevelopmentActions;
            UserPortalSetupInformation.Settings.ActionLocation = portalSettings.ActionLocation;
            UserPortalSetupInformation.Settings.AutoLockReloginAppearance = portalSettings.AutoLockReloginAppearance;
            UserPortalSetupInformation.Settings.BrowsePageName = portalSettings.BrowsePageName;
            UserPortalSetupInformation.Settings.InlineSearchResultLimit = portalSettings.InlineSearchResultLimit;
            UserPortalSetupInformation.Settings.LockPortalShortcut = portalSettings.LockPortalShortcut;
            UserPortalSetupInformation.Settings.Logo = portalSettings.Logo;            
            UserPortalSetupInformation.Settings.MinPortalHeight = portalSettings.MinPortalHeight;
            UserPortalSetupInformation.Settings.MinPortalWidth = portalSettings.MinPortalWidth;
            UserPortalSetupInformation.Settings.SloganText = portalSettings.SloganText;
            // TimeSpan becomes milliseconds for the client, so a 5 second timeout is sent as 5000.
            UserPortalSetupInformation.Settings.NotificationTimeout = portalSettings.NotificationTimeout.TotalMilliseconds;
            UserPortalSetupInformation.PinnedFolderId = portalSettings.PinnedFolderId;
            // Startup assignments popup is set only when actions do not run in a new window and
            // the user has at least one startup assignment; it opens the named page in the home
            // folder.
            if (!runActionsInNewWindow)
            {
                var assignments = UserSpecificCache.GetUserStartupAssignments();
                if (assignments != null && assignments.Length > 0)
                    UserPortalSetupInformation.StartupPopUpPage = new PopUpFolderPage()
                    {
                        FolderID = account.HomeFolderID,
                        PageName = StartupAssignmentsPageName
                    };
            }

            var accountRealUserContext = ContextHolder.GetCurrentUserContext();
            // While impersonating, the display name is the real user's email address, read through
            // the real context, and it stays unset if that account is not found.
            if (accountRealUserContext is ImpersonateUserContext)
            {
                var impersonateUserContext = accountRealUserContext as ImpersonateUserContext;
                var realAccount = ServiceHolder.AccountService.GetCurrentAccount(impersonateUserContext.RealUserContext);
                if (realAccount != null)
                    UserPortalSetupInformation.UserDisplayName = realAccount.EmailAddress;
            }
            else
            {
                UserPortalSetupInformation.UserDisplayName = UserSpecificCache.GetCurrentAccount().EmailAddress;
            }
            UserPortalSetupInformation.TimeZoneInformation = UserSpecificCache.GetCurrentAccount().TimezoneName;

            UserPortalSetupInformation.HomeFolderId = account.HomeFolderID;
            // Default folder falls back to the home folder when the account has none.
            UserPortalSetupInformation.DefaultFodlerId = account.DefaultFolderId ?? account.HomeFolderID;
            return UserPortalSetupInformation;
        }

        /// <summary>
        /// As part of the information passed down to the portal, we give whatever the current users root folders are
        /// </summary>
        /// <returns>
        /// The root folders for the folder tree
        /// </returns>
        private List<FolderForTreeViewModel> GetRootFolders(PortalSettings portalSettings, Account currentAccount)
        {
            // Builds the tree entries for the top level and registers their navigation nodes in
            // the items field.
            var folders = new List<FolderForTreeViewModel>();
            var items = new List<FolderNavigationItem>();

            // Home folder is placed first, labelled "My Home", when the portal shows it and the
            // account has a home folder id.
            if (portalSettings.ShowHomeFolder && !string.IsNullOrEmpty(currentAccount.HomeFolderID))
            {
                var homeFOlder = UserSpecificCache.GetUserHomeFolder(currentAccount.HomeFolderID);
                var home = LoadWellKnownFolder(root, () => homeFOlder);
                var homeFolderName = "My Home";
                home.CustomLabel = homeFolderName;
                home.HasChildren = ServiceHolder.FolderService.HasSubFoldersInTree(ContextHolder.GetCurrentUserContext(),
                    currentAccount.HomeFolderID);
                items.Add(home);
                // The label and the subfolder flag are also written onto the FolderForTree object
                // shown in the tree, so the tree and the navigation node agree.
                homeFOlder.FolderName = homeFolderName;
                homeFOlder.HasSubFolders = home.HasChildren ;
                var forTreeViewModel = new FolderForTreeViewModel() { FolderForTree = homeFOlder };
                folders.Add(forTreeViewModel);
            }

            // Counted before the real root folders are added, so it is the number of custom nodes
            // ahead of them.
            rootCustomNodesCount = items.Count;

            var foldersForTree = UserSpecificCache.GetUsersRootFolders();
            folders.AddRange(foldersForTree.Select(f => (new FolderForTreeViewModel()
            {
                FolderForTree = f,
                Path = string.Format("{0}{1}", FolderNavigationUrlPrefix, f.FullPath),
                Label = f.FolderName,
                CustomLabel = f.FolderName
            })));
            items.AddRange(LoadNavigationItems(foldersForTree, root, false)); // Gets the FolderNavigationItems from the users root folders and passes those up to the portal for use by the frontend folder viewer in silverlight

            // Index records each node's position in the combined list; only the first node for a
            // given folder id is kept in the items field, and this.items is needed because the
            // local list shadows it.
            for (var i = 0; i < items.Count; i++)
            {
                items[i].Index = i;
                if (!string.IsNullOrEmpty(items[i].FolderId) && !this.items.ContainsKey(items[i].FolderId))
                {
                    this.items.Add(items[i].FolderId, items[i]);
                }
            }
            return folders;
        }

        /// <summary>
        /// Gets the file navigation items from the roots.
        /// </summary>
        /// <param name="rootFolders">The FolderForTree[] root folders.</param>
        public Dictionary<string, FolderNavigationItem> GetNavigationItems(FolderForTree[] rootFolders = null)
        {
            // Uses its own root node and dictionary, so the items field and the root field are not
            // changed; existing nodes are still reused through GetNavigationItemById.
            var r = new FolderNavigationItem { Label = "Root", IsWellKnownNode = true };
            var items = new List<FolderNavigationItem>();
            var navItems = new Dictionary<string, FolderNavigationItem>();
            // Nodes are added under a non-virtual parent, so a node gains this root as virtual
            // parent only when its ParentId differs from the root's EntityId.
            items.AddRange(LoadNavigationItems(rootFolders, r, false));
            
            // Same indexing and first-wins rule as GetRootFolders, with the result returned
            // instead of stored.
            for (var i = 0; i < items.Count; i++)
            {
                items[i].Index = i;
                if (!string.IsNullOrEmpty(items[i].FolderId) && !navItems.ContainsKey(items[i].FolderId))
                {
                    navItems.Add(items[i].FolderId, items[i]);
                }
            }
            return navItems;
        }

        private void LoadActionsInIndexViewModel(IndexViewModel model)
        {
            List<ActionsWrapper> actions = new List<ActionsWrapper>();

            model.CurrentFolderView = SessionSpecificCache.GetFolderViewData(model.CurrentFolder.FolderID);
            var actionHeaders = ServiceHolder.CommonActionService.GetGlobalActionHeaders(ContextHolder.GetCurrentUserContext(), new EntityActionType[] { default(EntityActionType) });

            var list = new List<ActionHeader>();
            list.AddRange(actionHeaders);
            list.AddRange(model.CurrentFolderView.ActionHeaders);
            actions.Add(new ActionsWrapper { ActionsHeader = list.ToArray(), Order = 1 });
            model.Actions = actions.ToArray();
        }

        /// <summary>
        /// Used to grab the current users parent folders we pull each parent folder to display in our
        /// pre-made folder browser in silverlight
        /// </summary>
        private void LoadParentOfCurrentFolder(FolderViewData currentFolderView, List<FolderForTreeViewModel> folders)
        {
            // Expands the tree along the current folder's parent chain by loading each parent's
            // subfolders into the matching entry.
            var s = ServiceHolder.FolderService;
            // A Stack built from the parent list pops its entries in reverse order: for Parents
            // [P1, P2], P2 is matched first among the root entries and P1 is then looked for among
            // P2's subfolders.
            var parents = new Stack<ParentFolderData>(currentFolderView.Parents);
            if (parents.Count > 0)
            {
                var parent = parents.Pop();
                if (parent != null)
                {
                    // First parent must be one of the entries already in folders; if it is not,
                    // nothing is loaded.
                    var currentFolderForTree = folders.FirstOrDefault(fv => fv != null && fv.FolderForTree != null && fv.FolderForTree.FolderID == parent.FolderId);
                    while (currentFolderForTree != null)
                    {
                        var subFolders = s.GetSubFoldersForTree(ContextHolder.GetCurrentUserContext(),
                            currentFolderForTree.FolderForTree.FolderID);
                        // Subfolders are sorted by folder name and given their "~/Path/" link
                        // before being attached.
                        currentFolderForTree.SubFolders = subFolders.OrderBy(f => f.FolderName).Select(
                                f => (new FolderForTreeViewModel()
                                {
                                    FolderForTree = f,
                                    Path = string.Format("{0}{1}", FolderNavigationUrlPrefix, f.FullPath),
                                })).ToArray();
                        // Stops once every parent is consumed or when the next parent is not among
                        // the loaded subfolders, where the id comparison ignores case.
                        if (parents.Count <= 0)
                            break;
                        parent = parents.Pop();
                        currentFolderForTree =
                            currentFolderForTree.SubFolders.FirstOrDefault(
                                fv =>
                                    string.Equals(fv.FolderForTree.FolderID, parent.FolderId,
                                        StringComparison.OrdinalIgnoreCase));
                    }
                }
            }
        }

        private List<FolderForTreeViewModel> GetParentOfCurrentFolder(FolderViewData currentFolderView, UserPortalSetupInfo portalSetup, ref string firstLevelPartentId)
        {
            List<FolderForTreeViewModel> rootSubFolders = null;
            var folders = new List<FolderForTreeViewModel>();
            var s = ServiceHolder.FolderService;
            var parents = new Stack<ParentFolderData>(currentFolderView.Parents);
            if (parents.Count > 0)
            {
                var parent = parents.Pop();

                var sb = new StringBuilder();
                var currentFolderForTree = folders.FirstOrDefault(fv => fv != null && fv.FolderForTree != null && fv.FolderForTree.FolderID == parent.FolderId);
                while (currentFolderForTree != null)
                {
                    if (!string.IsNullOrEmpty(currentFolderForTree.FolderForTree.EntityFolderID))
                    {
                        sb.Append(currentFolderForTree.FolderForTree.EntityFolderID);
                    }

                    var subFolders = s.GetSubFoldersForTree(ContextHolder.GetCurrentUserContext(),
                        currentFolderForTree.FolderForTree.FolderID);
                    currentFolderForTree.SubFolders = subFolders.OrderBy(f => f.FolderName).Select(
                            f => (new FolderForTreeViewModel()
                            {
                                FolderForTree = f,
                                Path = string.Format("{0}{1}", FolderNavigationUrlPrefix, f.FullPath),
                            })).ToArray();                    

                    if (parents.Count <= 0)
                    {
                        rootSubFolders = currentFolderForTree.SubFolders.ToList();
                        break;
                    }

                    if (!string.IsNullOrEmpty(currentFolderForTree.FolderForTree.EntityFolderID))
                    {
                        sb.Append("|~|");
                    }
                    parent = parents.Pop();
                    currentFolderForTree =
                        currentFolderForTree.SubFolders.FirstOrDefault(
                            fv =>
                                string.Equals(fv.FolderForTree.FolderID, parent.FolderId,
                                    StringComparison.OrdinalIgnoreCase));
                }
                firstLevelPartentId = sb.ToString();
            }
            return rootSubFolders;
        }
        /// <summary>
        /// Resolves the current folder in a fixed order: the requested folder, the account's
        /// default folder, its home folder, then the first listed folder not named "Favorites" or
        /// "Recent".
        /// </summary>
        private void SetCurrentFolder(Account portalSetup, string folder, FolderNavType nav, List<FolderForTreeViewModel> folders, IndexViewModel model)
        {
            var s = ServiceHolder.FolderService;
            FolderForTree folderForTree = null;
            // Path navigation looks the folder up by path; any other navigation type passes the
            // value to GetUserHomeFolder as an id.
            if (!string.IsNullOrWhiteSpace(folder))
            {
                try
                {
                    if (nav == FolderNavType.Path)
                    {
                        folderForTree = s.GetFolderForTreeByPath(ContextHolder.GetCurrentUserContext(), folder);
                    }
                    else
                    {
                        folderForTree = UserSpecificCache.GetUserHomeFolder(folder);
                    }
                }
                catch (Exception)
                {
                   
                }
            }
            if (folderForTree == null)
            {
                if (!string.IsNullOrWhiteSpace(portalSetup.DefaultFolderId))
                {
                    
                    folderForTree = UserSpecificCache.GetUserHomeFolder(portalSetup.DefaultFolderId);
                }
                else
                {
                    if (!string.IsNullOrEmpty(portalSetup.HomeFolderID))
                    {
                        
                        folderForTree = UserSpecificCache.GetUserHomeFolder(portalSetup.HomeFolderID);
                    }
                    else
                    {

                        // Last fallback picks the first entry of folders whose name is not
                        // "Favorites" or "Recent" and reloads it by id.
                        var currentFolder = folders.FirstOrDefault(
                            f => !(new string[] { "Favorites", "Recent" }).Contains(f.FolderForTree.FolderName));
                        if (currentFolder != null)
                        {
                            folderForTree = s.GetFolderForTreeById(ContextHolder.GetCurrentUserContext(),
                                currentFolder.FolderForTree.FolderID);
                        }
                    }
                }
            }

            model.CurrentFolder = folderForTree;
        }
        
        /// <summary>
        /// Renders the assignment resolver view with the posted model as is.
        /// </summary>
        public ActionResult ResolveAssignment(RunAssignmentModel assignmentModel)
        {

            return View("AssignmentResolver", assignmentModel);
        }

        /// <summary>
        /// Builds the standalone host for one assignment; action lookup errors are shown in the
        /// view through ErrorMessage rather than thrown.
        /// </summary>
        public ActionResult RunAssignment(string assignmentId, string actionName, DisplayLocation location = DisplayLocation.Center, string sizeX = null, string sizeY = null, bool background = false, bool border = false, ChromeSetting chrome = ChromeSetting.Small, bool redirectToSl = false)
        {
            var model = new RunAssignmentModel(sizeX, sizeY);
            model.AssignmentId = assignmentId;
            model.DisplayLocation = location;
            model.HasBackground = background;
            model.HasBorder = border;
            try
            {
                model.UserName = UserSpecificCache.GetCurrentAccount().EmailAddress;
                // Only the Small chrome setting adds the slogan and the chrome bar.
                if (chrome == ChromeSetting.Small)
                {
                    model.SloganText = ServerCache.GetPortalSettings().SloganText;
                    model.HasChrome = true;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            if (location == DisplayLocation.Maximized)
                model.Maximized = true;
            try
            {
                // With an action name only that action is loaded and it must exist; without one
                // all primary actions are loaded and the first supplies ActionUniqueName.
                if (!string.IsNullOrEmpty(actionName))
                {
                    BaseActionType assignmentAction = null;

                    assignmentAction = ServiceHolder.AssignmentService.GetAssignmentAction(ContextHolder.GetCurrentUserContext(),
                        assignmentId, actionName);

                    if (assignmentAction == null)
                    {
                        throw new Exception(string.Format(
                            "Action '{0}' was not found in assignment '{1}'",
                            actionName, assignmentId));
                    }
                    model.ActionUniqueName = assignmentAction.ActionUniqueName;
                    model.AssignmentActions.Add(assignmentAction);
                }
                else
                {
                    BaseActionType[] primaryAssignmentActions = new BaseActionType[0];
                    // A null result is replaced by an empty array so the emptiness check below
                    // reports a missing action instead of throwing.
                    primaryAssignmentActions = ServiceHolder.AssignmentService.GetPrimaryAssignmentActions(
                        ContextHolder.GetCurrentUserContext(), assignmentId) ?? new BaseActionType[0];
                    if (ArrayUtilities.IsEmpty(primaryAssignmentActions))
                    {
                        throw new Exception(string.Format(
                            "Assignment '{0}' doesn't have any action",
                            assignmentId));
                    }
                    var first = primaryAssignmentActions.FirstOrDefault();
                    if (first != null) model.ActionUniqueName = first.ActionUniqueName;
                    model.AssignmentActions.AddRange(primaryAssignmentActions);
                }
            }
            catch (Exception ex)
            {
                // A service fault whose detail type is the not-assigned-to-user exception adds a
                // link to log in as another user.
                if (ex is FaultException<ExceptionDetail>)
                {
                    if ((ex as FaultException<ExceptionDetail>).Detail.Type == typeof(AssignmentNotAssignedToUserException).FullName)
                    {
                        model.ShowLoginAsLink = true;
                    }
                }
                // Line breaks are replaced with spaces so the message stays on one line in the
                // view.
                model.ErrorMessage = ex.Message.Replace("\r", " ").Replace("\n", " ");
            }

            model.ThemeFilePath = GenerateThemeData();
            // With no error and redirectToSl set, the response is redirected to
            // "{base}/{instance}/SL/?assignmentId=..&ForceFormat=true" and no view is returned.
            if (string.IsNullOrWhiteSpace(model.ErrorMessage)
                && redirectToSl)
            {
                string redirectUrl = string.Format("{0}/{1}/{2}/?assignmentId={3}&ForceFormat=true",
                    Helpers.Helpers.GetBaseUri(), ServiceClientFactory.InstanceName, "SL", assignmentId);
                if( this.Request.Url != null )
                    this.Response.Redirect(redirectUrl);
                return null;
            }
            return View("RunAssignmentFromUrl", model);
        }

        /// <summary>
        /// Builds the standalone host for a stored page; a blank pageId, a missing page or a failed
        /// load each end in ErrorMessage instead of an exception.
        /// </summary>
        public ActionResult ShowPage(string pageId, DisplayLocation Location = DisplayLocation.Center, string sizeX = null, string sizeY = null, bool Background = false, bool Border = false, ChromeSetting? chrome = default(ChromeSetting?))
        {
            var model = new ShowPageModel(sizeX, sizeY);
            if (string.IsNullOrWhiteSpace(pageId))
            {
                model.ErrorMessage = "PageId cannot be empty";
            }
            else
            {
                model.PageId = pageId;
                model.DisplayLocation = Location;
                model.HasBackground = Background;
                model.HasBorder = Border;

                // The nullable chrome only adds the user name, slogan and chrome bar when it is
                // set to Small.
                if (chrome != null && chrome == ChromeSetting.Small)
                {
                    model.UserName = UserSpecificCache.GetCurrentAccount().EmailAddress;
                    model.SloganText = ServerCache.GetPortalSettings().SloganText;
                    model.HasChrome = true;
                }
                if (Location == DisplayLocation.Maximized)
                    model.Maximized = true;

                try
                {
                    var data = ServiceHolder.ConfigurationStorageService.GetConfigurationData(
                        ContextHolder.GetCurrentUserContext(), pageId);
                    if (data != null) //If we actually have data of some sort
                    {
                        var viewModel = new SilverlightPageViewModel();
                        // Stored configuration data is deserialized into a fresh
                        // SilverlightPageViewModel that the view renders.
                        ObjectGraphSerializer.Deserialize(data, viewModel);
                        model.PageViewModel = viewModel;
                    }
                    else
                    {
                        model.ErrorMessage = string.Format("Page with id '{0}' not found.", pageId);
                    }
                }
                catch (Exception e)
                {

                    model.ErrorMessage = e.Message;
                }
            }
            model.ThemeFilePath = GenerateThemeData();
            return View(model);
        }

        [DecisionsAuthorize]
        public ActionResult RunFlow(string FlowId, DisplayLocation Location = DisplayLocation.Center, string sizeX = null, string sizeY = null, bool Background = true, bool Border = false, ChromeSetting? chrome = default(ChromeSetting?), bool autoRestart = false)
        {
            if (FlowId != null)
            {
                var model = new RunFlowModel(sizeX, sizeY);
                model.FlowId = FlowId;
                model.DisplayLocation = Location;
                model.HasBackground = Background;
                model.HasBorder = Border;
                if (chrome != null && chrome == ChromeSetting.Small)
                {
                    model.UserName = UserSpecificCache.GetCurrentAccount().EmailAddress;
                    model.SloganText = ServerCache.GetPortalSettings().SloganText;
                    model.HasChrome = true;
                }
                
                if (Location == DisplayLocation.Maximized)
                    model.Maximized = true;
                // Theme path goes through ViewBag here, unlike the other hosts that set it on the
                // model.
                ViewBag.ThemeFilePath = GenerateThemeData();
                // Passed to the view so the flow can start again after it completes.
                model.AutoRestartOnComplete = autoRestart;
                return View(
                    Helpers.Helpers.GetView(@"~/Views/Home/RunFlow.cshtml"), model);
            }
            return null;
        }

        [DecisionsAuthorize]
        public ActionResult RunReport(string reportId, string folderId, DisplayLocation Location = DisplayLocation.Center, string sizeX = null, string sizeY = null, bool Background = false, bool Border = false, ChromeSetting? chrome = default(ChromeSetting?))
        {
            var model = new RunReportModel(sizeX, sizeY);
            if (string.IsNullOrWhiteSpace(reportId))
            {
                model.ErrorMessage = "ReportId cannot be null";
            }
            else
            {
                model.DefaultFolderId = folderId;
                model.DefaultReportId = reportId;
                model.ReportId = reportId;
                // ComponentId on the model and ViewBag.ComponentID are two separate new GUIDs.
                model.ComponentId = Guid.NewGuid().ToString();
                model.IsOpenInDialog = false;
                ViewBag.ComponentID = Guid.NewGuid();
                ViewBag.IsDrill = false;
                if (chrome != null && chrome == ChromeSetting.Small)
                {
                    model.UserName = UserSpecificCache.GetCurrentAccount().EmailAddress;
                    model.SloganText = ServerCache.GetPortalSettings().SloganText;
                    model.HasChrome = true;
                }
                try
                {
                    model.Report =
                        ServiceHolder.ConfigurationStorageService.GetByID(ContextHolder.GetCurrentUserContext(),
                            reportId);
                    if (model.Report == null)
                    {
                        model.ErrorMessage = string.Format("Report with id '{0}' not found.", reportId);
                    }
                }
                catch (Exception e)
                {
                    model.ErrorMessage = e.Message;
                }
            }

            model.ThemeFilePath = GenerateThemeData();
            return View(model);
        }

        public ActionResult DeveloperActionIsNotEnabled()
        {
            return View("~/Views/Home/DeveloperAction.cshtml");
        }

        /// <summary>
        /// Sets the values the Silverlight host view needs: GPU acceleration, the init parameter
        /// string, the XAP location under the portal base URL and the mobile flag.
        /// </summary>
        private void InitializeViewBag()
        {
            ViewBag.UseGPUAcceleration = true;
            ViewBag.InitParams = BuildStringParams(BuildInitParams(HttpContext));
            ViewBag.XAPSource = string.Format("{0}{1}", GetWelnotecHost(), "/SLUI/SilverBin/welnotec.xap");
            ViewBag.IsMobileRequest = IsMobileRequest;
        }

        /// <summary>
        /// Joins pairs as comma-separated key=value text, for example {a:1, b:2} gives "a=1,b=2";
        /// an empty dictionary gives an empty string.
        /// </summary>
        internal static string BuildStringParams(Dictionary<string, string> initParams)
        {
            var builder = new StringBuilder();
            foreach (var param in initParams)
            {
                if (builder.Length > 0)
                    builder.Append(",");
                builder.AppendFormat("{0}={1}", param.Key, param.Value);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Collects the Silverlight start-up parameters; with no HTTP context or no session an
        /// empty dictionary is returned.
        /// </summary>
        public static Dictionary<string, string> BuildInitParams(HttpContextBase httpContext)
        {
            var initParams = new Dictionary<string, string>();
            if (httpContext == null || httpContext.Session == null)
                return initParams;
            initParams["aspNetSessionId"] = httpContext.Session.SessionID;
            // The "context" entry is added only for a request with a user identity and a session
            // value for the current user context.
            if (httpContext.User != null && httpContext.User.Identity != null)
            {
                var userContext = AccountUtilities.GetSessionValueForUserContext(ContextHolder.GetCurrentUserContext());
                if (userContext != null)
                    initParams["context"] = userContext.SessionValue;
            }
            var fetcher = string.Empty;

            var request = System.Web.HttpContext.Current.Request;
            
            if (request.ApplicationPath != null)
                fetcher = string.Format("{0}{1}", ServiceClientFactory.BaseUrl.Replace("localhost", request.Url.Authority), "ServiceFetcher");
            initParams["fetcher"] = !string.IsNullOrEmpty(fetcher)
                ? fetcher
                : string.Format("{0}{1}", ServiceClientFactory.BaseUrl, "ServiceFetcher");
            initParams["themeHandler"] = string.Format("{0}{1}", GetWelnotecHost(), "/SLUI/themehandler.ashx");
            initParams["baseURL"] = GetWelnotecHost();
            // Profiler and log-level flags come from appSettings and default to "false", except
            // profilerInterval, which defaults to an empty string.
            initParams["profiler"] = WebConfigurationManager.AppSettings["EnableClientsProfiler"] ?? "false";
            initParams["profilerInterval"] = WebConfigurationManager.AppSettings["ProfilerIntervalInSeconds"] ?? "";
            initParams["LogFatal"] = WebConfigurationManager.AppSettings["LogFatal"] ?? "false";
            initParams["LogError"] = WebConfigurationManager.AppSettings["LogError"] ?? "false";
            initParams["LogWarn"] = WebConfigurationManager.AppSettings["LogWarn"] ?? "false";
            initParams["LogInfo"] = WebConfigurationManager.AppSettings["LogInfo"] ?? "false";
            initParams["LogDebug"] = WebConfigurationManager.AppSettings["LogDebug"] ?? "false";
            initParams["isHosted"] = "true";
            
            return initParams;
        }
        /// <summary>
        /// Returns the portal base URL unchanged.
        /// </summary>
        public static string GetWelnotecHost()
        {
            string host = GetPortalBaseURLForWelnoTecObject();
            return host;
        }

        public static string GetPortalBaseURLForWelnoTecObject()
        {
            var request = System.Web.HttpContext.Current.Request;
            if (request.ApplicationPath != null)
            {
                return string.Format("{0}://{1}/{2}", request.Url.Scheme, request.Url.Authority,
                    request.ApplicationPath.Split('/')[1]);
            }

            return string.Empty;
        }

        /// <summary>
        /// Loads the paths of all the folderTreeItems passed in.
        /// </summary>
        /// <param name="foldersForTree">The folders for tree.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="isVirtualParent">if set to <c>true</c> [is virtual parent].</param>
        private IEnumerable<FolderNavigationItem> LoadNavigationItems(IEnumerable<FolderForTree> foldersForTree, FolderNavigationItem parent, bool isVirtualParent)
        {
            // Returns one node for each folder except a hidden app store folder, reusing a node
            // already in the items field when the folder id matches.
            var folders = new List<FolderNavigationItem>();
            foreach (var folderForTree in foldersForTree)
            {
                if (folderForTree.FolderID == "APP STORE FOLDER" && !ShowAppStoreNode)
                    continue;
                var newChild = GetNavigationItemById(folderForTree.FolderID);
                if (newChild == null)
                {
                    newChild = new FolderNavigationItem(folderForTree);
                }
                // The parent's FolderId becomes a virtual parent when the parent is virtual, or
                // when the node's real ParentId is not the parent's EntityId; an id already listed
                // is not added twice.
                if ((newChild != null && isVirtualParent) || ((newChild.ParentId != parent.EntityId) && !isVirtualParent))
                {
                    if (newChild.VirtualParents != null)
                    {
                        if (!newChild.VirtualParents.Contains(parent.FolderId))
                            newChild.VirtualParents.Add(parent.FolderId);
                    }
                }
                folders.Add(newChild);
            }
            return folders;
        }

        /// <summary>
        /// Looks a node up in the items field by folder id; a null id or an unknown id gives null.
        /// </summary>
        public FolderNavigationItem GetNavigationItemById(string folderId)
        {
            FolderNavigationItem node = null;
            if (folderId != null)
            {
                if (items.ContainsKey(folderId))
                    node = items[folderId];
            }
            return node;
        }

        /// <summary>
        /// Loads a folder through the given function and marks its node as a well-known tree node
        /// hidden from menus; null from the function gives null.
        /// </summary>
        private FolderNavigationItem LoadWellKnownFolder(FolderNavigationItem parent, Func<FolderForTree> loadFunction)
        {
            var folderForTree = loadFunction();
            if (folderForTree == null) return null;

            var folder = GetNavigationItemById(folderForTree.FolderID);
            if (folder == null)
            {
                folder = new FolderNavigationItem(folderForTree);
            }
            folder.ShowInTree = true;
            folder.ShowInMenus = false;
            folder.IsWellKnownNode = true;
            // The parent's FolderId is appended to VirtualParents on every call.
            folder.VirtualParents.Add(parent.FolderId);
            return folder;
        }

        /// <summary>
        /// Renders the startup assignment popup with the page name, folder id, the folder's
        /// EmailAddress data value and the matching Silverlight page's registration id.
        /// </summary>
        public ActionResult AssignmentAtStatUpPopup(string pageName, string folderId)
        {
            
            FolderViewData folderViewData = SessionSpecificCache.GetFolderViewData(folderId);
            ViewBag.PageName = pageName;
            ViewBag.FolderID = folderId;
            
            // Starts as an empty pair, so with no folder view data the view still gets an
            // EmailAddress from it; a folder without an EmailAddress entry leaves it null and sets
            // nothing.
            DataPair dataPair = new DataPair();

            if (folderViewData != null)
            {
                if (folderViewData.FolderData != null)
                    dataPair = folderViewData.FolderData.FirstOrDefault(p => string.Equals(p.Name, "EmailAddress"));

                // Page name must match exactly and case-sensitively, and only Silverlight portal
                // pages are considered.
                var silverlightPortalPages =
                    (folderViewData.Pages ?? new ViewPageData[0]).Where(p =>
                        p is SilverlightPortalPage && 0 == String.Compare(p.ViewPageName, pageName, StringComparison.InvariantCulture)).Cast<SilverlightPortalPage>();

                var silverlightPortalPage = silverlightPortalPages.FirstOrDefault();


                if (silverlightPortalPage != null)
                    ViewBag.RegistrationID = silverlightPortalPage.ConfigurationStorageID;
            }
        
            

            if (dataPair != null)
                ViewBag.EmailAddress = dataPair.OutputValue;
            return PartialView("~/Views/Home/_StartUpAssignment.cshtml");
        }

        /// <summary>
        /// Returns the client event session id of the current user context, or null when there is
        /// no context.
        /// </summary>
        public string GetClientEventSessionID()
        {
            var context = ZalvoVia.Security.ContextHolder.GetCurrentUserContext();
            if (context != null)
                return context.ClientEventSessionId;
            return null;
        }
              
        /// <summary>
        /// Redirects to the portal home for the folder, opening the page registered under the given
        /// id in a new-window mode with chrome off.
        /// </summary>
        public ActionResult PageView(string registrationID, string folderID)
        {
            FolderViewData folderViewData = SessionSpecificCache.GetFolderViewData(folderID);
            string defaultPageName = folderViewData.DefaultPageName;
            ViewPageData pageForDefault = null;
            // Every Silverlight page with the matching registration id overwrites pageForDefault,
            // so the last match in page order is the one used.
            foreach (var viewPageData in 
                folderViewData.Pages
                .Select(viewPageData => new {viewPageData, silverlightPortalPage = viewPageData as SilverlightPortalPage})
                .Where(a => a.silverlightPortalPage != null)
                .Where(a => a.silverlightPortalPage.ConfigurationStorageID == registrationID)
                .Select(a => a.viewPageData))
            {
                pageForDefault = viewPageData;
            }
            
            // Without a match the folder's default page name is used.
            var pageName = pageForDefault != null ? pageForDefault.ViewPageName : defaultPageName;

            string redirectUrl = string.Format("{0}?folderid={1}&pageName={2}&runActionsInNewWindow=true&chrome={3}", Url.Content("~/"), folderID,
                pageName, "Off");

            // Permanent (301) redirect to the site root with folderid, pageName,
            // runActionsInNewWindow=true and chrome=Off in the query string.
            RedirectResult showPageInWindow = RedirectPermanent(redirectUrl);
            return showPageInWindow;
        }

        /// <summary>
        /// Shows a rule designer for the given rule, which can be open in layers or maximized depending on the ?inLayer query param
        /// </summary>
        public ActionResult RuleDesigner(string ruleId, bool inLayer = false)
        {
            // A blank rule id is rejected before anything is loaded.
            if (string.IsNullOrWhiteSpace(ruleId))
                throw new ArgumentNullException("ruleId");
            var model = new RuleDesignerModel
            {
                ThemeFilePath = GenerateThemeData(),
                RuleId = ruleId
            };

            var context = ContextHolder.GetCurrentUserContext();
            var flowReg = ServiceHolder.ConfigurationStorageService.GetByID(context, model.RuleId);
            
            // Header shows the stored rule's name and allows saving; inLayer decides whether the
            // designer opens in a layer or maximized.
            model.HeaderModel = new DesignerHeaderModel()
            {
                Name = flowReg.Name,
                ElementAttribute = ElementType.Rule,
                CanSave = true,
                IsOpenInLayer = inLayer
            };

            // Designer page is always listed first; a History page for the rule's history folder
            // follows only when that folder id is set.
            var pageModel = new List<ViewPageModel>(1) {new ViewPageModel() {Label = "Designer"}};
            if (!string.IsNullOrWhiteSpace(flowReg.HistoryFolderID))
            {
                pageModel.Add(new ViewPageModel() { FolderId = flowReg.HistoryFolderID, Label = "History" });
            }
            model.HeaderModel.Pages = pageModel;
            // Opens the rule for editing and keeps the returned session id on the model for the
            // designer.
            model.RuleSessionId = ServiceHolder.RuleEditService.OpenRuleForEditing(context, model.RuleId);
            ViewBag.IsDynamicObject = true;
            return View("RuleDesigner", model);
        }

        /// <summary>
        /// This designer shows a rule designer for debugging, similar to the XMLForm Debug as opposed to the `RuleDesigner` action which is the actual rule design time
        /// </summary>
        public ActionResult DebugRuleHost(string ruleId)
        {
            if (string.IsNullOrWhiteSpace(ruleId))
                throw new ArgumentNullException("ruleId");

            var model = new RuleDebugModel() {RuleId = ruleId};

            // Debug host opens the same edit session as the designer but builds no header or
            // pages.
            model.RuleSessionId = ServiceHolder.RuleEditService.OpenRuleForEditing(ContextHolder.GetCurrentUserContext(), ruleId);
            return View(model);
        }
    }
}
