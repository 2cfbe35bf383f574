using System.IO;
using RenroNix;
using RenroNix.BootInitializers;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Portal;
using TorveNor.ServiceLayer.Utilities;
using Xunit;

namespace Tests.Server
{
    [Collection("Server")]
    public class UpgradeStepsTests
    {
        [Fact]
        public void KnownTypesFilesAreWrittenAndARestartAskedOnlyWhenTheyChange()
        {
            string dir = Path.Combine(Path.GetTempPath(), "knowntypes_" + System.Guid.NewGuid().ToString("N"));
            Settings.InstanceSettings = new InstanceParameters("Tests.CONTROLINSTANCE", dir, Settings.InstanceSettings.DatabaseConnectString, InstanceType.ControlInstance, null, null, "decisions", -1);
            var step = new UpdateDynamicallyKnownTypes();
            step.Initialize();
            Assert.True(step.NeedsRestart);
            Assert.Contains("<type>", File.ReadAllText(Path.Combine(dir, "DynamicKnownTypes.Net", "BaseActionType.xml")));
            step.Initialize();
            Assert.False(step.NeedsRestart);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void PortalSettingsStepsStoreTheirValues()
        {
            new UpdatePortalSettingToShowActionHeader().Initialize();
            new UpdatePortalSettingsConfirmationPage().Initialize();

            PortalSettings stored = PortalSettingsService.Instance.GetPortalSettings();
            Assert.True(stored.SilverPartChromelessShowActionsOnHeader);
            Assert.Equal(Settings.GetSettings().PortalBaseUrl + "/ConfirmAccount.aspx", stored.ConfirmationPageLocation);
        }
    }
}
