/*
 * Registers one instances manager with InstancesManagerHolder in the Pre phase on the service
 * host, choosing which one by the SplitInstancesToProcesses setting.
 */
using TorveNor.ServiceLayer;
using RenroNix.Instances;

namespace RenroNix.BootInitializers
{
    /// <summary>
    /// Registers the singleton instances manager
    /// </summary>
    public class InitializeInstancesManager : IBootInitializable
    {
        public void Initialize()
        {
            // When the setting is true, TownhouseInstancesManager.Instance is registered,
            // otherwise InstancesManager.Instance; exactly one of the two is registered per run.
            if (Settings.GetSettings().SplitInstancesToProcesses)
                InstancesManagerHolder.RegisterManager(TownhouseInstancesManager.Instance);
            else
                InstancesManagerHolder.RegisterManager(Instances.InstancesManager.Instance);

        }

        public int Ordinal
        {
            get { return 100; }
        }

        public InitializableHost[] Environments { get { return new InitializableHost[] { InitializableHost.ServiceHost }; } }

        public InitializablePhase Phase
        {
            get
            {
                return InitializablePhase.Pre;
            }
        }

        public string Name
        {
            get
            {
                return "Initialize Instances Manager";
            }
        }
    }
}
