/*
 * WCF contract for reading portal-wide settings, the default theme and the time-zone list.
 * Operations that take an AbstractUserContext answer for that user. GetPortalSettings,
 * GetHtmlPortalSettings, GetDefaultTheme and GetTimeZoneList take no context at all.
 */
using System.ServiceModel;
using TorveNor.Design;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Portal
{
    [ServiceContract]
    public interface IPortalSettingsService
    {
        [OperationContract] PortalSettings GetPortalSettings();
        [OperationContract] UserPortalSetupInfo GetPortalSetupInfo(AbstractUserContext userContext);
        [OperationContract] HTMLPortalSettings GetHtmlPortalSettings();
        [OperationContract] DesignerSettings GetDesignerSettings(AbstractUserContext userContext);
        [OperationContract] DecisionsSettingInfo GetDecisionsSettingInfo(AbstractUserContext userContext);
        [OperationContract] string GetDefaultTheme();
        [OperationContract] string GetDefaultThemeFromUserOrGroup(AbstractUserContext userContext);
        [OperationContract] string[] GetTimeZoneList();
    }
}
