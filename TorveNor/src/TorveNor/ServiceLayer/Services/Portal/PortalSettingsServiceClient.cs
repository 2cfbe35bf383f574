/*
 * Client-side proxy for the portal settings service: each method forwards its arguments unchanged
 * through the inherited Call helper and returns the remote result. It keeps no state and adds no
 * checks of its own, so checking the user context and handling failures fall to ServiceClient and
 * the service.
 */
using TorveNor.Design;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Portal
{
    public class PortalSettingsServiceClient : ServiceClient<IPortalSettingsService>
    {
        public PortalSettings GetPortalSettings() { return Call(s => s.GetPortalSettings()); }
        public UserPortalSetupInfo GetPortalSetupInfo(AbstractUserContext userContext) { return Call(s => s.GetPortalSetupInfo(userContext)); }
        public HTMLPortalSettings GetHtmlPortalSettings() { return Call(s => s.GetHtmlPortalSettings()); }
        public DesignerSettings GetDesignerSettings(AbstractUserContext userContext) { return Call(s => s.GetDesignerSettings(userContext)); }
        public DecisionsSettingInfo GetDecisionsSettingInfo(AbstractUserContext userContext) { return Call(s => s.GetDecisionsSettingInfo(userContext)); }
        public string GetDefaultTheme() { return Call(s => s.GetDefaultTheme()); }
        public string GetDefaultThemeFromUserOrGroup(AbstractUserContext userContext) { return Call(s => s.GetDefaultThemeFromUserOrGroup(userContext)); }
        public string[] GetTimeZoneList() { return Call(s => s.GetTimeZoneList()); }
    }
}
