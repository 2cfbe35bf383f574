/*
 * Service-host-manager boot step that starts the shared SocketsService and then the
 * ServerSocketHost.
 */
using TorveNor.ServiceLayer;
using RenroNix.Instances;

namespace RenroNix
{
    public class OpenSocket : IBootInitializable
    {
        public void Initialize()
        {
            // The sockets service starts first. StartControlInstance later reads
            // SocketsService.Instance.ServerPort to build its instance parameters.
            SocketsService.Instance.Start();
            ServerSocketHost.Startup();
        }

        public int Ordinal
        {
            // Ordinal 300 is between StartCommunicationWithWatcher's 100 and
            // StartControlInstance's 400 for the same host.
            get { return 300; }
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
            get { return "Open Socket"; }
        }
    }
}
