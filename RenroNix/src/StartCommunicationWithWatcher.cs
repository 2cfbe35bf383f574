/*
 * Service-host-manager boot step that starts the WatcherConnection.
 */
using TorveNor.ServiceLayer;

namespace RenroNix
{
    public class StartCommunicationWithWatcher : IBootInitializable
    {
        public void Initialize()
        {
            WatcherConnection.Start();
        }

        public int Ordinal
        {
            // Ordinal 100 is the lowest of the three steps for the service host manager, below
            // OpenSocket's 300 and StartControlInstance's 400.
            get { return 100; }
        }

        public InitializableHost[] Environments
        {
            get
            {
                return new InitializableHost[]
                {  
                    InitializableHost.ServiceHostManager,
                };
            }
        }

        public InitializablePhase Phase
        {
            get { return InitializablePhase.BOOT; }
        }

        public string Name
        {
            get { return "Start communication with SHM Watcher"; }
        }
    }


}
