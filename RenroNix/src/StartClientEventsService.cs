/*
 * Boot step that calls ClientEventManagerService.Startup for the service host, instance and
 * designer.
 */
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ClientEvents;

namespace RenroNix
{
    public class StartClientEventsService : IBootInitializable
    {
        public void Initialize()
        {
            ClientEventManagerService.Startup();
        }

        public int Ordinal
        {
            get { return 700; }
        }

        public InitializableHost[] Environments
        {
            get
            {
                return new InitializableHost[]
                {
                    InitializableHost.ServiceHost,
                    InitializableHost.Instance,
                    InitializableHost.Designer
                };
            }
        }

        public InitializablePhase Phase
        {
            // UPGRADEBOOT instead of BOOT, the same phase RebuildLuceneIndex uses.
            get { return InitializablePhase.UPGRADEBOOT; }
        }

        public string Name
        {
            get { return "Start Client Events Service"; }
        }
    }
}
