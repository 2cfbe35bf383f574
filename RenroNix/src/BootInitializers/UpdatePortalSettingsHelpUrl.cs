/*
 * On upgrades from 3.0.0.15923, overwrites the portal help URL with a fixed address and saves the
 * portal settings. Whatever value was configured before is replaced.
 */
using TorveNor.ServiceLayer;
using System;
using TorveNor.ServiceLayer.Services.Portal;

namespace RenroNix.BootInitializers
{
    public class UpdatePortalSettingsHelpUrl : IBootInitializable, IInitializeUpgrade
    {
        public void Initialize()
        {
            PortalSettings settings = ModuleSettingsAccessor<PortalSettings>.GetSettings();
            settings.HelpURL = "http://docs.example";

            ModuleSettingsAccessor<PortalSettings>.SaveSettings();
        }

        public int Ordinal => 960;
        public InitializableHost[] Environments => new InitializableHost[] { InitializableHost.Server, InitializableHost.User, InitializableHost.BootInitializerInstanceHost };
        public InitializablePhase Phase => InitializablePhase.PreInit;
        public string Name => "Update Portal Settings Help Url";
        public Version OnlyRunIfUpgradingFrom => new Version("3.0.0.15923");

    }
}
