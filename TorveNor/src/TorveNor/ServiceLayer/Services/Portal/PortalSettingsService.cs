/*
 * Serves the portal's settings from a single-instance WCF service, reading every answer from rows
 * kept through the ORM. GetPortalSettings and GetHtmlPortalSettings both pass through GetStored,
 * so neither returns null when the row is missing. The one-field getters fetch the row afresh on
 * each call, because nothing is cached in fields. The user-bound calls combine the current account
 * from AccountService with the global Settings.
 */
using System;
using System.Linq;
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.Design;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Portal
{
    /// <summary>
    /// Hands out the portal's settings, kept through the ORM (one PortalSettings row, made with its defaults
    /// the first time it is read).
    /// </summary>
    [AutoRegisterService("PortalSettingsService", typeof(IPortalSettingsService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class PortalSettingsService : IPortalSettingsService
    {
        /// <summary>
        /// A shared object for in-process callers; the class has no fields, so every instance gives
        /// the same answers.
        /// </summary>
        public static readonly PortalSettingsService Instance = new PortalSettingsService();

        /// <summary>The stored settings row; made with its defaults the first time it is read.</summary>
        private static T GetStored<T>(string id) where T : class, new()
        {
            // A new ORM object on each call; nothing is cached, so each read sees the row as it is
            // currently stored.
            ORM<T> orm = new ORM<T>();
            T settings = orm.Fetch(id);
            // A missing row is built with T's default constructor and stored at once, so the next
            // read fetches it instead of building another.
            if (settings == null)
            {
                settings = new T();
                orm.Store(settings);
            }
            return settings;
        }

        public PortalSettings GetPortalSettings()
        {
            return GetStored<PortalSettings>(PortalSettings.INSTANCE_ID);
        }

        public bool CanRegisterUsers() { return GetPortalSettings().CanRegisterUsers; }

        public bool ShowRememberMe() { return GetPortalSettings().ShowRememberMe; }

        public string GetTitle() { return GetPortalSettings().Title; }

        [RegisterUser]
        public UserPortalSetupInfo GetPortalSetupInfo(AbstractUserContext userContext)
        {
            // AccountsCanImpersonate is always an empty array here; UseTimeZoneTranslation is
            // copied from the global Settings when the call is made.
            return new UserPortalSetupInfo()
            {
                UserAccount = AccountService.Instance.GetCurrentAccount(userContext),
                AccountsCanImpersonate = new EntityIdentifier[0],
                UseTimeZoneTranslation = Settings.GetSettings().UseTimeZoneTranslation
            };
        }

        public HTMLPortalSettings GetHtmlPortalSettings()
        {
            return GetStored<HTMLPortalSettings>(HTMLPortalSettings.INSTANCE_ID);
        }

        [RegisterUser]
        public DesignerSettings GetDesignerSettings(AbstractUserContext userContext)
        {
            // The user context is checked first; the returned settings object is always a freshly
            // constructed default.
            AccountService.Instance.CheckUserContext(userContext);
            return new DesignerSettings();
        }

        [RegisterUser]
        public DecisionsSettingInfo GetDecisionsSettingInfo(AbstractUserContext userContext)
        {
            AccountService.Instance.CheckUserContext(userContext);
            return new DecisionsSettingInfo() { UseTimeZoneTranslation = Settings.GetSettings().UseTimeZoneTranslation };
        }

        public string GetDefaultTheme()
        {
            return GetPortalSettings().Theme;
        }

        /// <summary>The user's own theme, else the portal's.</summary>
        [RegisterUser]
        public string GetDefaultThemeFromUserOrGroup(AbstractUserContext userContext)
        {
            string theme = AccountService.Instance.GetCurrentAccount(userContext).Theme;
            // A null or empty account theme falls back to the portal's Theme, e.g. account "" with
            // portal "Dark" gives "Dark".
            return string.IsNullOrEmpty(theme) ? GetDefaultTheme() : theme;
        }

        public string[] GetTimeZoneList()
        {
            // Ids of the time zones known to the server's operating system, in the order
            // TimeZoneInfo lists them.
            return TimeZoneInfo.GetSystemTimeZones().Select(z => z.Id).ToArray();
        }
    }
}
