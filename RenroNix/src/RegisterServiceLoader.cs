/*
 * Boot step that registers a new ServiceLoader with ServicesHolder for the service host, instance
 * and designer.
 */
using TorveNor.ServiceLayer;
using TorveNor.Utilities;
using RenroNix.ServicesDomain;

namespace RenroNix
{
    public class RegisterServiceLoader : IBootInitializable
    {
        public void Initialize()
        {
            // A fresh ServiceLoader is created on each run.
            ServicesHolder.RegisterLoader(new ServiceLoader());
        }

        public int Ordinal
        {
            // Ordinal 800 is lower than LoadServicesLibraries' 1200, which loads the service
            // libraries.
            get { return 800; }
        }

        public InitializableHost[] Environments
        {
            get
            {
                return new InitializableHost[]
                {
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
            get { return "Register Service Loader"; }
        }
    }
}
