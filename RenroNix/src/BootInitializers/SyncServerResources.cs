/*
 * Syncs server resources at initial start and reports whether a restart is needed. Initialize
 * stores the boolean that ServerResourcesUtilitites.SyncServerResources returns, and NeedsRestart
 * exposes it. NeedsRestart therefore reads false until Initialize has run.
 */
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services;
using TorveNor.ServiceLayer.Utilities;

namespace RenroNix.BootInitializers
{
    public class SyncServerResources : IBootInitializable, IBootInitalizeRestartCheck, IInstanceAware
    {
        private bool needsRestart = false;

        public void Initialize()
        {
            needsRestart = ServerResourcesUtilitites.SyncServerResources();
        }

        public int Ordinal => 1050;
        public InitializableHost[] Environments => new InitializableHost[] { InitializableHost.Server, InitializableHost.User, InitializableHost.BootInitializerInstanceHost };
        public InitializablePhase Phase => InitializablePhase.InitialStart;
        public string Name => "Sync Server Resources";

        public InstanceType InstanceType { get; set; }

        public bool NeedsRestart => needsRestart;
    }
}
