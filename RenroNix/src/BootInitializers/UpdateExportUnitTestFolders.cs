/*
 * On upgrades from 4.0.0.37297, turns on ExportUnitTests in the designer settings. SaveSettings
 * takes no settings argument, so the flag must be set on the instance GetSettings returned before
 * the save is called.
 */
using TorveNor.Design;
using TorveNor.ServiceLayer;
using System;

namespace RenroNix.BootInitializers
{
    public class UpdateExportUnitTestFolders : IBootInitializable, IInitializeUpgrade
    {
        public void Initialize()
        {
            DesignerSettings settings = ModuleSettingsAccessor<DesignerSettings>.GetSettings();
            settings.ExportUnitTests = true;
            ModuleSettingsAccessor<DesignerSettings>.SaveSettings();
        }

        public int Ordinal => 970;
        public InitializableHost[] Environments => new InitializableHost[] { InitializableHost.Server, InitializableHost.User, InitializableHost.BootInitializerInstanceHost };
        public InitializablePhase Phase => InitializablePhase.PreInit;
        public string Name => "Update Export Unit Tests Setting";

        public Version OnlyRunIfUpgradingFrom => new Version("4.0.0.37297");
    }
}
