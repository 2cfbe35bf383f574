/*
 * Boots a control instance in process and records which boot steps it runs, to check that steps
 * are chosen by host and run phase by phase. The RecordingStep subclasses are picked up as
 * IBootInitializable types, and each appends its own type name to the shared Ran list when
 * initialized. The test reaches the ControlInstance class by reflection, creating it through a
 * possibly non-public constructor, and calls Start.
 */
using System;
using System.Collections.Generic;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ServiceManagement;
using TorveNor.ServiceLayer.Utilities;
using Xunit;

namespace Tests.Server
{
    [Collection("Server")]
    public class BootEngineTests
    {
        /// <summary>
        /// Filled by RecordingStep.Initialize in the order the boot runs the steps; static because
        /// the engine, not the test, creates the steps.
        /// </summary>
        internal static readonly List<string> Ran = new List<string>();

        [Fact]
        public void ControlInstanceRunsItsStepsPhaseByPhaseInOrdinalOrder()
        {
            // The control instance's endpoints (its service fetcher's), as Settings.xml gives them.
            Settings.InstanceSettings = new InstanceParameters("Tests.CONTROLINSTANCE", ".", null, InstanceType.ControlInstance, null,
                new EndPointDefinition[] { new BasicHTTPEndPointDefinition { Port = HostJobsTests.FreePort() } }, null, -1);
            Settings.GetSettings().ServerConfigurationPort = HostJobsTests.FreePort(); // its configuration service stays open here
            Type type = typeof(RenroNix.Program).Assembly.GetType("RenroNix.Instances.Implementations.ControlInstance");
            type.GetMethod("Start").Invoke(Activator.CreateInstance(type, true), null);

            // LatePhaseStep has the lowest ordinal, 1, yet runs last, so phase decides before
            // ordinal; AllPhaseStep at 100 then precedes BootPhaseStep at 200. OtherInstanceStep,
            // meant for the User host, must not appear.
            Assert.Equal(new[] { "AllPhaseStep", "BootPhaseStep", "LatePhaseStep" }, Ran);
            Assert.Equal(InstanceStatus.Up, Settings.InstanceSettings.Status);
        }
    }

    public abstract class RecordingStep : IBootInitializable
    {
        public void Initialize() => BootEngineTests.Ran.Add(Name);
        public abstract int Ordinal { get; }
        /// <summary>
        /// Defaults to the control instance only; OtherInstanceStep overrides it to show that steps
        /// for another host are skipped.
        /// </summary>
        public virtual InitializableHost[] Environments => new[] { InitializableHost.ControlInstance };
        public abstract InitializablePhase Phase { get; }
        public string Name => GetType().Name;
    }

    public class LatePhaseStep : RecordingStep { public override int Ordinal => 1; public override InitializablePhase Phase => InitializablePhase.Post; }
    public class BootPhaseStep : RecordingStep { public override int Ordinal => 200; public override InitializablePhase Phase => InitializablePhase.BOOT; }
    public class AllPhaseStep : RecordingStep { public override int Ordinal => 100; public override InitializablePhase Phase => InitializablePhase.All; }
    public class OtherInstanceStep : RecordingStep
    {
        public override int Ordinal => 0;
        public override InitializableHost[] Environments => new[] { InitializableHost.User };
        public override InitializablePhase Phase => InitializablePhase.Business;
    }
}
