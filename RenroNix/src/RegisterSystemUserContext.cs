/*
 * Boot step that registers a new SystemUserContext with UserContextHolder.
 */
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Utilities;

namespace RenroNix
{
    public class RegisterSystemUserContext : IBootInitializable
    {
        public void Initialize()
        {
            UserContextHolder.Register(new SystemUserContext());
        }

        public int Ordinal
        {
            // Ordinal 500, between StartControlInstance's 400 and StartClientEventsService's 700.
            get { return 500; }
        }

        public InitializableHost[] Environments
        {
            get
            {
                // This is the only step in this set listed for all four hosts, including the
                // service host manager.
                return new InitializableHost[]
                {
                    InitializableHost.ServiceHostManager,
                    InitializableHost.ServiceHost,
                    InitializableHost.Instance,
                    InitializableHost.Designer,
                };
            }
        }

        public InitializablePhase Phase
        {
            get { return InitializablePhase.BOOT; }
        }

        public string Name
        {
            get { return "Register SystemUserContext"; }
        }
    }
}
