/*
 * Keeps per-account data in memory for the web host: each request's user context is mapped to an
 * account ID, and that ID selects a dictionary of named values held in a time-bound cache. Most
 * typed getters follow one pattern: read with GetValue, and when the result is null fetch from a
 * service and write it back with Store, so a null answer is fetched again on the next call. The
 * Remove methods clear entries for the current account, for one given account, or across every
 * cached account when shared data such as themes, cultures or page configurations changes. Reads
 * and writes of the per-account dictionaries are made under the shared userCacheLock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.Assignments;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.Folder;
using ZalvoVia.Security;
using TorveNor;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Portal;
using TorveNor.ServiceLayer.Utilities;

namespace ZalvoVia.Mvc.Host.Helpers
{
    public static class UserSpecificCache
    {
        /// <summary>
        /// Keys into each account's dictionary; the same dictionary also holds entries keyed by
        /// folder IDs and configuration IDs, so these names share one key space with them.
        /// </summary>
        public const string CURRENT_ACCOUNT_KEY = "CURRENT_ACCOUNT";
        public const string STARTUP_ASSIGNMENTS_KEY = "STARTUP-ASSIGNMENTS";
        public const string THEME_KEY = "user-theme-name";
        public const string USER_CULTUREINFO = "USER_CULTUREINFO";
        
        //Cache the accounts that this user can impersonate.
        public const string AccountIdsICanImpersonateKey = "AccountIdsICanImpersonate";

        /// <summary>
        /// Maps an account ID to that account's dictionary of cached values; callers treat a null
        /// entry as absent and create a new dictionary in its place.
        /// </summary>
        private static TimeBoundCache<string, Dictionary<string, object>> userCache = new TimeBoundCache<string, Dictionary<string, object>>(TimeSpan.FromHours(2), TimeSpan.FromHours(2));
        /// <summary>
        /// Maps a ClientEventSessionId to the account ID resolved for it, so the account service is
        /// asked once per session while the entry lasts.
        /// </summary>
        private static TimeBoundCache<string, string> accountIdLookUpCache = new TimeBoundCache<string, string>(TimeSpan.FromDays(1), TimeSpan.FromDays(1));
        /// <summary>
        /// Guards creation and use of the per-account dictionaries.
        /// </summary>
        private static readonly object userCacheLock = new object();


        /// <summary>
        /// Resolves the current request's account ID, first from accountIdLookUpCache by session ID
        /// and, on a null or blank hit, from the account service, whose answer is then cached for
        /// that session. Throws when there is no current user context, so every method that calls
        /// it needs a request with a user.
        /// </summary>
        private static string GetAccountId()
        {
            AbstractUserContext userContext = ContextHolder.GetCurrentUserContext();
            if (userContext != null)
            {
                //use the account service to lookup the current account
                string accountId = accountIdLookUpCache[userContext.ClientEventSessionId];
                if (string.IsNullOrWhiteSpace(accountId))
                {
                    accountId = ServiceHolder.AccountService.GetCurrentAccountID(userContext);
                    accountIdLookUpCache[userContext.ClientEventSessionId] = accountId;
                }

                return accountId;
            }
            else
            {
                throw new Exception(String.Format("Invalid User"));
            }
        }

        /// <summary>
        /// Drops the cached session-to-account mapping so the next GetAccountId call asks the
        /// account service again; does nothing without a user context.
        /// </summary>
        public static void RemoveAccountIdForSession() {
            AbstractUserContext userContext = ContextHolder.GetCurrentUserContext();
            if (userContext != null) accountIdLookUpCache.Remove(userContext.ClientEventSessionId);
        }

        public static object GetValue(string key)
        {
            string userId = GetAccountId();
            return GetValueByAccountIDAndKey(userId, key);
        }

        /// <summary>
        /// Works for any account ID without needing a current user; a missing account gets an empty
        /// dictionary created as a side effect, and a missing key returns null, which callers
        /// cannot tell apart from a stored null.
        /// </summary>
        public static object GetValueByAccountIDAndKey(string accountId, string key)
        {
            lock (userCacheLock)
            {
                if (userCache[accountId] == null)
                    userCache[accountId] = new Dictionary<string, object>();
                Dictionary<string, object> data = userCache[accountId];
                if (data.ContainsKey(key))
                    return data[key];
                return null;
            }
        }

        /// <summary>
        /// Writes under the current account, creating its dictionary on first use; an existing key
        /// is overwritten and a null value is stored as given.
        /// </summary>
        public static void Store(string key, object value)
        {
            string userIdentifier = GetAccountId();
            lock (userCacheLock)
            {
                if (userCache[userIdentifier] == null)
                    userCache[userIdentifier] = new Dictionary<string, object>();

                Dictionary<string, object> data = userCache[userIdentifier];
                data[key] = value;
            }
        }

        public static void Remove(string key)
        {
            Remove(GetAccountId(), key);
        }

        /// <summary>
        /// The first argument is used as the userCache key, the same value GetAccountId returns;
        /// the entry is removed only if present, so unknown keys are ignored.
        /// </summary>
        public static void Remove(string clientEventSessionId, string key)
        {
            lock (userCacheLock)
            {
                if (userCache[clientEventSessionId] == null)
                    userCache[clientEventSessionId] = new Dictionary<string, object>();

                var data = userCache[clientEventSessionId];
                if (data.ContainsKey(key) == true)
                            data.Remove(key);
            }
        }
        

        /// <summary>
        /// Walks every cached account and removes its CURRENT_ACCOUNT_KEY entry when it holds an
        /// Account whose AccountID equals accountID, so the next GetCurrentAccount for those
        /// accounts reloads from the service.
        /// </summary>
        public static void RemoveAccountFromAll(string accountID)
        {
            lock (userCacheLock)
            foreach (var accountId in userCache.AllKeys)
            {
                var data = userCache[accountId];
                
                var account = (data.ContainsKey(CURRENT_ACCOUNT_KEY) ? data[CURRENT_ACCOUNT_KEY] : null) as Account;
                if (account != null && account.AccountID == accountID)
                {
                    data.Remove(CURRENT_ACCOUNT_KEY);
                }
            }
        }

        /// <summary>
        /// Returns the cached Account or loads it for the current user context and caches it; a
        /// null from the service is stored too, so the service is asked again on the next call.
        /// </summary>
        public static Account GetCurrentAccount()
        {
            Account account = GetValue(CURRENT_ACCOUNT_KEY) as Account;

            if (account != null)
                return account;
            account = ServiceHolder.AccountService.GetCurrentAccount(ContextHolder.GetCurrentUserContext());
            Store(CURRENT_ACCOUNT_KEY, account);
            return account;
        }

        /// <summary>
        /// Same read-then-fetch pattern as GetCurrentAccount, with the array cached under
        /// AccountIdsICanImpersonateKey for the current account.
        /// </summary>
        public static EntityIdentifier[] GetAccountIdsICanImpersonate()
        {
            EntityIdentifier[] accountIdsICanImpersonate = GetValue(AccountIdsICanImpersonateKey) as EntityIdentifier[];

            if (accountIdsICanImpersonate != null)
                return accountIdsICanImpersonate;
            accountIdsICanImpersonate = ServiceHolder.AccountService.GetAccountIdsICanImpersonate(ContextHolder.GetCurrentUserContext());
            Store(AccountIdsICanImpersonateKey, accountIdsICanImpersonate);
            return accountIdsICanImpersonate;
        }

        /// <summary>
        /// The folder ID itself is the cache key; a null or empty ID returns null without touching
        /// the cache or the folder service.
        /// </summary>
        public static FolderForTree GetUserHomeFolder(string folderID)
        {
            if (string.IsNullOrEmpty(folderID))
                return null;
            FolderForTree folder = GetValue(folderID) as FolderForTree;
            if (folder != null)
                return folder;
            folder = ServiceHolder.FolderService.GetFolderForTreeById(ContextHolder.GetCurrentUserContext(), folderID);
            Store(folderID, folder);
            return folder;
        }


        /// <summary>
        /// Fetched from the assignment service on every call; this method stores nothing.
        /// </summary>
        public static Assignment[] GetUserStartupAssignments()
        {
            return ServiceHolder.AssignmentService.GetMyStartupAssignments(ContextHolder.GetCurrentUserContext());
        }

        /// <summary>
        /// For every cached account holding an Assignment[] under STARTUP_ASSIGNMENTS_KEY that
        /// contains assgmentId, removes that entry; arrays without that ID are left in place.
        /// </summary>
        public static void RemoveUsersStartupAssignments(string assgmentId)
        {
            lock (userCacheLock)
            foreach (var accountId in userCache.AllKeys)
            {
                var data = userCache[accountId];

                var account = (data.ContainsKey(STARTUP_ASSIGNMENTS_KEY) ? data[STARTUP_ASSIGNMENTS_KEY] : null) as Assignment[];
                if (account != null && account.Any(s => s.AssignmentId == assgmentId))
                {
                    data.Remove(STARTUP_ASSIGNMENTS_KEY);
                }
            }
        }

        /// <summary>
        /// Not cached: each call asks the folder service for the current user's root folders.
        /// </summary>
        public static FolderForTree[] GetUsersRootFolders()
        {
            var result = ServiceHolder.FolderService.GetMyRootFoldersForTree(ContextHolder.GetCurrentUserContext());
            return result;
        }

        #region Theme

        /// <summary>
        /// A blank cached value counts as missing. The fallback order is the cached value, then the
        /// user or group default from the portal settings service, then the literal "Default", and
        /// whichever wins is cached.
        /// </summary>
        public static string GetUserPortalThemeName()
        {
            string themeName = GetValue(THEME_KEY) as string;
            if (string.IsNullOrWhiteSpace(themeName))
            {
                themeName = ServiceHolder.PortalSettingsService.GetDefaultThemeFromUserOrGroup(ContextHolder.GetCurrentUserContext());
                if (string.IsNullOrWhiteSpace(themeName))
                {
                    themeName = "Default";
                }
                Store(THEME_KEY, themeName);

            }
            return themeName;
        }

        /// <summary>
        /// Removes key from every cached account's dictionary under the lock; Dictionary.Remove
        /// ignores keys that are absent.
        /// </summary>
        public static void RemoveAllUserDataByKey(string key)
        {
            lock (userCacheLock)
                foreach (var acctId in userCache.AllKeys)
                    userCache[acctId].Remove(key);
        }

        public static void RemoveAllUserPortalThemeName()
        {
            RemoveAllUserDataByKey(THEME_KEY);
        }

        #endregion Theme

        #region Custom Page
        /// <summary>
        /// Gets the page configuration data.
        /// </summary>
        /// <param name="configurationId">The configuration id.</param>
        public static byte[] GetPageConfigurationData(string configurationId)
        {
            if (string.IsNullOrEmpty(configurationId))
                return null;
            // Only configuration IDs listed among the user's custom pages are cached per account,
            // keyed by the configuration ID itself; any other ID falls through to the server-wide
            // ServerCache below.
            UserCustomPageInfo[] userCustomPages = GetUserCustomPages();
            // A null page list is treated as empty, so the lookup then finds nothing and the
            // ServerCache branch is taken.
            UserCustomPageInfo userCustomPageInfo = (userCustomPages ?? new UserCustomPageInfo[0]).FirstOrDefault<UserCustomPageInfo>(c => c.OriginalElementConfigurationId == configurationId);
            if (userCustomPageInfo != null)
            {
                byte[] pageConfigurationData = GetValue(userCustomPageInfo.OriginalElementConfigurationId) as byte[];
                if (pageConfigurationData != null)
                    return pageConfigurationData;
                pageConfigurationData = ServiceHolder.ConfigurationStorageService.GetAnyConfigurationData(ContextHolder.GetCurrentUserContext(), configurationId);
                Store(userCustomPageInfo.OriginalElementConfigurationId, pageConfigurationData);
                return pageConfigurationData;
            }
            else
                return ServerCache.GetPageConfigurationData(configurationId);
        }

        /// <summary>
        /// Gets the user custom pages.
        /// </summary>
        public static UserCustomPageInfo[] GetUserCustomPages()
        {
            // A fixed key is used; the array is cached per account and reloaded from the
            // configuration storage service whenever the cached value is null.
            string key = "UserCustomPages";
            UserCustomPageInfo[] customPageInfoArray = GetValue(key) as UserCustomPageInfo[];
            if (customPageInfoArray != null)
                return customPageInfoArray;
            
            customPageInfoArray = ServiceHolder.ConfigurationStorageService.GetUserCustomPages(ContextHolder.GetCurrentUserContext());
            Store(key, customPageInfoArray);
            return customPageInfoArray;
        }

        /// <summary>
        /// Clears both the page list and the given configuration's data for every cached account,
        /// so the next GetPageConfigurationData rebuilds them; each Remove call takes the lock on
        /// its own.
        /// </summary>
        public static void ClearPageConfigurationForAll(string configurationID)
        {
            foreach (var key in userCache.AllKeys)
            {
                Remove(key, "UserCustomPages");
                Remove(key, configurationID);
            }
        }

        #endregion

        /// <summary>
        /// Builds the user's culture once and caches it. The account's UserCulture wins; otherwise
        /// the browser's first Accept-Language entry is used and saved back to the account, e.g.
        /// "de-DE;q=0.9" splits at ';' to "de-DE". An unknown name, or no languages at all, leaves
        /// an empty name, and new CultureInfo("") yields the invariant culture.
        /// </summary>
        public static CultureInfo GetUserCulture()
        {
            CultureInfo culture = GetValue(USER_CULTUREINFO) as CultureInfo;
            if (culture != null)
                return culture;

            Account account = GetCurrentAccount();
            string cultureName = string.Empty;
            if (string.IsNullOrEmpty(account.UserCulture))
            {
                if (HttpContext.Current.Request.UserLanguages != null)
                {
                    cultureName = (HttpContext.Current.Request.UserLanguages.FirstOrDefault() ?? string.Empty).Split(';')[0].Trim();
                    // The throwaway construction only tests the name; a CultureNotFoundException
                    // blanks it so the invariant culture is used and nothing is saved to the
                    // account.
                    try { new CultureInfo(cultureName); }
                    catch (CultureNotFoundException) { cultureName = string.Empty; }
                    if (cultureName.Length > 0)
                        ServiceHolder.AccountService.SetCurrentAccountCulture(ContextHolder.GetCurrentUserContext(), cultureName);
                }
            }
            else
            {
                cultureName = account.UserCulture;
            }

            culture = new CultureInfo(cultureName);
            PortalSettings portalSettings = ServerCache.GetPortalSettings();
            // When the portal settings own number formatting, they override the decimal digits and
            // the group separator; with grouping disabled the separator is empty, so 1234567
            // prints as 1234567.
            if (portalSettings.NumberFormatSource == NumberFormatSource.PortalSettings)
            {
                culture.NumberFormat.NumberDecimalDigits = portalSettings.DefaultNumberDecimalDigits;
                if (portalSettings.UseNumberGroupSeparator)
                {
                    culture.NumberFormat.NumberGroupSeparator = portalSettings.NumberGroupSeparator;
                }
                else
                {
                    culture.NumberFormat.NumberGroupSeparator = string.Empty;
                }
            }
            // The adjusted culture is cached, so later portal settings changes reach a user only
            // after RemoveAllUserCultures clears the entry.
            Store(USER_CULTUREINFO, culture);
            return culture;
        }

        public static void RemoveAllUserCultures()
        {
            RemoveAllUserDataByKey(USER_CULTUREINFO);
        }
        
        /// <summary>
        /// Returns at once when the account has no dictionary; otherwise each listed key is
        /// removed, and an empty keys list removes nothing.
        /// </summary>
        public static void RemoveDataForAccount(string accountId, params string[] keys)
        {
            Dictionary<string, object> dictionary = userCache[accountId];
            if (dictionary == null)
                return;
            lock (userCacheLock)
                foreach (string key in keys)
                    dictionary.Remove(key);
        }
    }
}
