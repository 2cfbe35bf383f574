/*
 * Keeps a process-wide, lazily filled cache of portal, theme, designer and configuration data,
 * plus reflection results, in one static dictionary keyed by strings. Each getter takes the shared
 * lock, returns the stored entry if its key is present, and otherwise fetches from a service and
 * stores the result, null included. Callers clear or replace entries through Remove,
 * RemoveConfigurationStorage and UpdateData, and the next getter call reloads them.
 * GetUserThemeData resolves a theme through a chain of fallbacks and keeps loaded themes in a
 * nested dictionary under the theme key.
 */
using ZalvoVia.MVC.Host.Controllers;
using ZalvoVia.Security;
using TorveNor;
using TorveNor.Design;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.Portal;
using TorveNor.ServiceLayer.Services.Theme;
using TorveNor.ServiceLayer.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace ZalvoVia.Mvc.Host.Helpers
{
    public class ServerCache
    {
        /// <summary>
        /// Holds values of different types, so each getter casts its own entry back. Constant keys
        /// and raw configuration ids share this one key space.
        /// </summary>
        public static Dictionary<string, dynamic> DataCache = new Dictionary<string, dynamic>();
        /// <summary>
        /// The one lock guards every read-then-fill sequence. C# locks are reentrant, so getters
        /// that call other getters on the same thread do not block themselves.
        /// </summary>
        private static readonly object cacheLock = new object();
        private const string THEME_KEY = "DecisionsThemes";
        private const string PORTAL_SETUP_KEY = "PortalSetup";
        public const string PORTAL_SETTING_KEY = "PortalSettings";
        public const string DEFAULT_PORTALSETTING_THEME = "DEFAULT_PORTAL_SETTING_THEME";
        private const string TIMEZONE_LIST = "TIMEZONE_LIST";
        private const string DECISIONS_SETTINGS = "DECISIONS_SETTINGS";
        public const string DESIGNER_SETTING_KEY = "DESIGNER_SETTINGS";
        public const string HTML_PORTAL_SETTING_KEY = "HTML_PortalSettings";
        private static Log log = new Log("Server Cache");
        /// <summary>
        /// Writes through the indexer, so an existing key is overwritten rather than rejected.
        /// </summary>
        public static void UpdateData(string key, object value)
        {
            lock (cacheLock)
                DataCache[key] = value;
        }
        public static void Remove(string key)
        {
            lock (cacheLock)
            {
                if (DataCache.ContainsKey(key))
                    DataCache.Remove(key);
            }
        }

        /// <summary>
        /// Configuration data is stored under its raw id, so the same key drops both the byte cache
        /// entry and the matching image entry.
        /// </summary>
        public static void RemoveConfigurationStorage(string key)
        {
            Remove(key);
            ImagesCache.RemoveImage(key);
        }
        /// <summary>
        /// The ref parameter hands back the name that finally resolved, which can differ from the
        /// one passed in.
        /// </summary>
        public static ThemeData GetUserThemeData(ref string themeName, bool loadThemeIfNotPresent = false, ThemeHelper themeHelper = null)
        {
            lock (cacheLock)
            {
            Dictionary<string, ThemeData> theme;
            AbstractUserContext uContext = ContextHolder.GetCurrentUserContext();

            ThemeData themeData = null;
            // Creates the nested theme dictionary on first use, or after it was removed or set to
            // null.
            if (!DataCache.ContainsKey(THEME_KEY) || DataCache[THEME_KEY] == null)
            {
                theme = new Dictionary<string, ThemeData>();
                DataCache[THEME_KEY] = theme;
            }
            else
                theme = (Dictionary<string, ThemeData>)DataCache[THEME_KEY];

            if (!string.IsNullOrEmpty(themeName))
                themeData = (ThemeData)GetThemeDataFromCache(uContext, themeName, DataCache[THEME_KEY]);
            // The request indexer also reads form, cookie and server values, so a "theme" value
            // from any of these can override the user's setting.
            if (themeData == null && HttpContext.Current.Request["theme"] != null)
            {
                themeName = HttpContext.Current.Request["theme"];
                themeData = (ThemeData)GetThemeDataFromCache(uContext, themeName, DataCache[THEME_KEY]);
            }
            // Falls back in a fixed order: the argument, the request, the user's portal theme, the
            // portal settings theme, then "Default". Each step runs only if the one before
            // produced nothing.
            if (themeData == null)
            {
                themeName = UserSpecificCache.GetUserPortalThemeName();
                themeData = (ThemeData)GetThemeDataFromCache(uContext, themeName, DataCache[THEME_KEY]);
            }
            if (themeData == null)
            {
                PortalSettings settings = GetPortalSettings();
                if (settings != null
                    && !String.IsNullOrEmpty(settings.Theme))
                {
                    themeName = settings.Theme;
                    // Unlike the earlier steps, a portal theme name that fails to load raises an
                    // error instead of falling through to "Default".
                    themeData = (ThemeData)GetThemeDataFromCache(uContext, themeName, DataCache[THEME_KEY]);
                    // we did find a theme-name, but we still can't load theme from database. hence error-handling 
                    if (themeData == null)
                    {
                        throw new Exception($"ThemeData not found for themeName '{settings.Theme}' from Portal Settings");
                    }
                }
            }
            if (themeData == null)
            {
                themeName = "Default";
                themeData = (ThemeData)GetThemeDataFromCache(uContext, themeName, DataCache[THEME_KEY]);
                if (themeData == null)
                {
                    throw new Exception($"ThemeData not found for themeName '{"Default"}'");
                }
            }
            // The helper is initialised only when the caller asks for it and supplies one. It
            // receives the resolved entry and name.
            if (loadThemeIfNotPresent && themeHelper != null)
            {
                themeHelper.Initlize(theme[themeName], themeName);
            }
            // This lookup succeeds because every non-null result above was read from, or stored
            // in, this dictionary under the same themeName.
            return theme[themeName];
            }
        }

        /// <summary>
        /// Returns null at once for names missing from the known theme list, so unknown names are
        /// never requested from the service.
        /// </summary>
        private static ThemeData GetThemeDataFromCache(AbstractUserContext userContext, string themeName, Dictionary<string, ThemeData> dict)
        {
            var themeNamesArr = GetAllThemeNames() ?? new string[0];
            // The known-name check ignores case. For example, "default" passes it when "Default"
            // is in the list.
            if (!themeNamesArr.Any(s=>s.Equals(themeName, StringComparison.OrdinalIgnoreCase))) return null;
            // A stored entry is returned even when it is null. A theme that once failed to load
            // therefore stays unavailable until the cache entry is cleared.
            if (dict != null && dict.ContainsKey(themeName)) return dict[themeName];
            ThemeData data = ServiceHolder.ThemeService.GetThemeDataByName(userContext, themeName);
            if (data == null)
            {
                log.LogError("Theme Data", $"ThemeData not found for themeName '{themeName}'");
            }
            // Stores the service result, null included, and returns it in the same step.
            return dict[themeName] = data;
        }

        /// <summary>
        /// Does not consult the request or the theme cache. It uses only the account theme, then
        /// the portal settings theme, then "Default".
        /// </summary>
        public static string GetThemeName()
        {
            string themeName = string.Empty;
            Account currentAccount = UserSpecificCache.GetCurrentAccount();
            if (currentAccount != null && !string.IsNullOrEmpty(currentAccount.Theme))
                themeName = currentAccount.Theme;
            else
            {
                PortalSettings settings = GetPortalSettings();
                if (settings != null && !String.IsNullOrEmpty(settings.Theme))
                    themeName = settings.Theme;
            }
            themeName = string.IsNullOrEmpty(themeName) ? "Default" : themeName;
            return themeName;
        }

        public static string[] GetAllThemeNames()
        {
            lock (cacheLock)
            {
                // Fetched once and then reused, so themes added later stay hidden from
                // GetThemeDataFromCache until "AllThemes" is removed.
                if (DataCache.ContainsKey("AllThemes")) return (string[])DataCache["AllThemes"];
                return (string[])(DataCache["AllThemes"] = ServiceHolder.ThemeService.GetThemeNames(ContextHolder.GetCurrentUserContext()));
            }
        }

        public static UserPortalSetupInfo GetUserPortalSetupInfo()
        {
            lock (cacheLock)
            {
                // ContainsKey also counts a stored null as a hit, so a null service result is
                // cached like any other value. The getters below follow the same pattern.
                if (DataCache.ContainsKey(PORTAL_SETUP_KEY)) return (UserPortalSetupInfo)DataCache[PORTAL_SETUP_KEY];
                UserPortalSetupInfo info = ServiceHolder.PortalSettingsService.GetPortalSetupInfo(ContextHolder.GetCurrentUserContext());
                return (UserPortalSetupInfo)(DataCache[PORTAL_SETUP_KEY] = info);
            }
        }

        public static PortalSettings GetPortalSettings()
        {
            lock (cacheLock)
            {
                // Stored under a public key, so other code can Remove it to force a reload of the
                // portal settings.
                if (DataCache.ContainsKey(PORTAL_SETTING_KEY)) return (PortalSettings)DataCache[PORTAL_SETTING_KEY];
                PortalSettings settings = ServiceHolder.PortalSettingsService.GetPortalSettings();
                return (PortalSettings)(DataCache[PORTAL_SETTING_KEY] = settings);
            }
        }

        public static HTMLPortalSettings GetHTMLPortalSettings()
        {
            lock (cacheLock)
            {
                if (DataCache.ContainsKey(HTML_PORTAL_SETTING_KEY)) return (HTMLPortalSettings)DataCache[HTML_PORTAL_SETTING_KEY];
                HTMLPortalSettings settings = ServiceHolder.PortalSettingsService.GetHtmlPortalSettings();
                return (HTMLPortalSettings)(DataCache[HTML_PORTAL_SETTING_KEY] = settings);
            }
        }

        public static DesignerSettings GetDesignerSettings()
        {
            lock (cacheLock)
            {
                if (DataCache.ContainsKey(DESIGNER_SETTING_KEY)) return (DesignerSettings)DataCache[DESIGNER_SETTING_KEY];
                DesignerSettings settings = ServiceHolder.PortalSettingsService.GetDesignerSettings(ContextHolder.GetCurrentUserContext());
                return (DesignerSettings)(DataCache[DESIGNER_SETTING_KEY] = settings);
            }
        }

        public static DecisionsSettingInfo GetDecisionsSettings()
        {
            lock (cacheLock)
            {
                if (DataCache.ContainsKey(DECISIONS_SETTINGS)) return (DecisionsSettingInfo)DataCache[DECISIONS_SETTINGS];
                DecisionsSettingInfo settings = ServiceHolder.PortalSettingsService.GetDecisionsSettingInfo(ContextHolder.GetCurrentUserContext());
                return (DecisionsSettingInfo)(DataCache[DECISIONS_SETTINGS] = settings);
            }
        }


        public static string GetDefaultTheme()
        {
            lock (cacheLock)
            {
                // The default theme name is cached separately from the theme data dictionary.
                // Removing one does not affect the other.
                if (DataCache.ContainsKey(DEFAULT_PORTALSETTING_THEME)) return (string)DataCache[DEFAULT_PORTALSETTING_THEME];
                string theme = ServiceHolder.PortalSettingsService.GetDefaultTheme();
                return (string)(DataCache[DEFAULT_PORTALSETTING_THEME] = theme);
            }
        }
        public static string[] GetUserTimeZoneList()
        {
            lock (cacheLock)
            {
                // The list is loaded once per process unless the entry is removed.
                if (DataCache.ContainsKey(TIMEZONE_LIST)) return (string[])DataCache[TIMEZONE_LIST];
                string[] timezones = ServiceHolder.PortalSettingsService.GetTimeZoneList();
                return (string[])(DataCache[TIMEZONE_LIST] = timezones);
            }
        }

        /// <summary>
        /// Gets the config data.
        /// </summary>
        public static byte[] GetPageConfigurationData(string configurationId)
        {
            lock (cacheLock)
            {
                // The configuration id itself is the key, with no prefix.
                // RemoveConfigurationStorage must be given the same id to clear it.
                if (DataCache.ContainsKey(configurationId))
                    return (byte[])DataCache[configurationId];

                byte[] configData = ServiceHolder.ConfigurationStorageService.GetAnyConfigurationData(ContextHolder.GetCurrentUserContext(), configurationId);
                return (byte[])(DataCache[configurationId] = configData);
            }
        }
        
        /// <summary>
        /// This function gets the implemented interfaces of the type and caches it by key 'SilverControl_' + the full name.
        /// If the type does not exist in the cache yet, it creates it first.
        /// If the type is null, it returns an empty array. The UI uses this function to determine whether the component has the specified
        /// interface.
        /// </summary>
        public static string[] GetImplementedInterfaces(Type type)
        {
            // A null type returns a fresh empty array and touches neither the cache nor the lock.
            if (type == null)
            {
                return new string[0];
            }
            // The prefix keeps type entries apart from the settings keys and configuration ids in
            // the shared dictionary.
            string typeName = "SilverControl_" + type.FullName;
            lock (cacheLock)
            {
                if (DataCache.ContainsKey(typeName))
                    return (string[])DataCache[typeName];

                // Stores short interface names, not full names, and includes interfaces inherited
                // from base types. For example, a type implementing IDisposable yields
                // "IDisposable", so two interfaces with the same name in different namespaces
                // cannot be told apart.
                string[] interfaceArray = type.GetInterfaces().Select(t => t.Name).ToArray();
                return (string[])(DataCache[typeName] = interfaceArray);
            }
        }
    }
}
