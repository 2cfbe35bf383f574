/*
 * Runs two upgrade-time boot steps. The first writes the dynamically known types files and must
 * ask for a restart only when those files change. The second group updates the portal settings,
 * and each save must reach a client session registered for PortalSettings.Save events.
 */
using System.IO;
using RenroNix;
using RenroNix.BootInitializers;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ClientEvents;
using TorveNor.ServiceLayer.Services.ContextData;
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
            // A fresh instance folder has no known-types files yet, so the first run writes them
            // and must set NeedsRestart.
            string dir = Path.Combine(Path.GetTempPath(), "knowntypes_" + System.Guid.NewGuid().ToString("N"));
            Settings.InstanceSettings = new InstanceParameters("Tests.CONTROLINSTANCE", dir, Settings.InstanceSettings.DatabaseConnectString, InstanceType.ControlInstance, null, null, "decisions", -1);
            var step = new UpdateDynamicallyKnownTypes();
            step.Initialize();
            Assert.True(step.NeedsRestart);
            Assert.Contains("<type>", File.ReadAllText(Path.Combine(dir, "DynamicKnownTypes.Net", "BaseActionType.xml")));
            // A second run of the same step object finds the files unchanged and clears
            // NeedsRestart, so the flag reflects only the latest run.
            step.Initialize();
            Assert.False(step.NeedsRestart);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void PortalSettingsStepsStoreTheirValuesAndTheClientsHearOfIt()
        {
            // The client events service is started and the portal-1 session registered before the
            // steps run, so both saves are recorded for that session.
            new StartClientEventsService().Initialize();
            var events = new ClientEventsServiceClient();
            var context = new LocalMachineUserContext();
            events.RegisterForEvents(context, "portal-1", new[] { "PortalSettings.Save" });

            new UpdatePortalSettingToShowActionHeader().Initialize();
            new UpdatePortalSettingsConfirmationPage().Initialize();

            PortalSettings stored = PortalSettingsService.Instance.GetPortalSettings();
            Assert.True(stored.SilverPartChromelessShowActionsOnHeader);
            // The confirmation page is PortalBaseUrl with /ConfirmAccount.aspx appended.
            Assert.Equal(Settings.GetSettings().PortalBaseUrl + "/ConfirmAccount.aspx", stored.ConfirmationPageLocation);
            DataPair[] heard = events.GetEventsForSession(context, "portal-1", new[] { "PortalSettings.Save" });
            // Each step saves once, giving two events. The second one carries the settings saved
            // by the confirmation page step.
            Assert.Equal(2, heard.Length);
            Assert.Equal(stored.ConfirmationPageLocation, ((PortalSettings)heard[1].OutputValue).ConfirmationPageLocation);
            // Fetching consumes the events, so a call without a filter afterwards finds none left.
            Assert.Empty(events.GetEventsForSession(context, "portal-1"));
        }
    }
}
