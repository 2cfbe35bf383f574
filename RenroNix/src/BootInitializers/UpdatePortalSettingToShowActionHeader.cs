/*
 * On upgrades from 3.5.0.28255, sets the show-actions-on-header flag to true for the base,
 * container, child and chromeless silver parts. It then saves the portal settings. All four
 * assignments are made on the instance from GetSettings and must come before the argument-less
 * SaveSettings call.
 */
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Portal;
using System;

namespace RenroNix.BootInitializers
{
    public class UpdatePortalSettingToShowActionHeader : IBootInitializable, IInitializeUpgrade
    {
        public void Initialize()
        {
            PortalSettings settings = ModuleSettingsAccessor<PortalSettings>.GetSettings();
            // Each flag is set unconditionally, overwriting any earlier false value for that part
            // type.
            settings.SilverPartBaseShowActionsOnHeader = true;
            settings.SilverPartContainerShowActionsOnHeader = true;
            settings.SilverPartChildShowActionsOnHeader = true;
            settings.SilverPartChromelessShowActionsOnHeader = true;

            ModuleSettingsAccessor<PortalSettings>.SaveSettings();
        }

        public int Ordinal => 1500;
        public InitializableHost[] Environments => new InitializableHost[] { InitializableHost.Server, InitializableHost.User, InitializableHost.BootInitializerInstanceHost };
        public InitializablePhase Phase => InitializablePhase.PreInit;
        public string Name => "Update PortalSetting To ShowActionHeader";
        public Version OnlyRunIfUpgradingFrom => new Version("3.5.0.28255");
    }
}
