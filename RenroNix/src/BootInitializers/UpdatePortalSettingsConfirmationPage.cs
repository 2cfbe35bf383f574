/*
 * On upgrades from 3.0.0.15923, points the portal confirmation page at ConfirmAccount.aspx under
 * the portal base URL and saves the settings. For a base URL B the stored value is
 * B/ConfirmAccount.aspx. A base that already ends with a slash gives two slashes in a row.
 */
using TorveNor.ServiceLayer;
using System;
using TorveNor.ServiceLayer.Services.Portal;

namespace RenroNix.BootInitializers
{
    public class UpdatePortalSettingsConfirmationPage : IBootInitializable, IInitializeUpgrade
    {
        public void Initialize()
        {
            var baseUrl = PortalHelper.GetBaseUrl();
            
            var settings = ModuleSettingsAccessor<PortalSettings>.GetSettings();
            settings.ConfirmationPageLocation = $"{baseUrl}/ConfirmAccount.aspx";

            ModuleSettingsAccessor<PortalSettings>.SaveSettings();
        }

        /// <summary>
        /// Shares ordinal 960 and the gating version with UpdatePortalSettingsHelpUrl; both load
        /// and save PortalSettings.
        /// </summary>
        public int Ordinal => 960;
        public InitializableHost[] Environments => new InitializableHost[] { InitializableHost.Server, InitializableHost.User, InitializableHost.BootInitializerInstanceHost };
        public InitializablePhase Phase => InitializablePhase.PreInit;
        public string Name => "Update Portal Settings Confirmation Page Location";
        public Version OnlyRunIfUpgradingFrom => new Version("3.0.0.15923");

    }
}
