/*
 * Boot step that calls ResourcesDirectoriesHelper.RunImportComplete. It has the highest Ordinal of
 * the steps in this set.
 */
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ServiceManagement;
using TorveNor.ServiceLayer.Utilities;

namespace RenroNix
{
    public class RunImportComplete : IBootInitializable
    {
        public void Initialize()
        {
            ResourcesDirectoriesHelper.RunImportComplete();
        }

        public int Ordinal
        {
            // Ordinal 2300 is one step above ProcessImportedObjects' 2200.
            get { return 2300; }
        }

        public InitializableHost[] Environments
        {
            get
            {
                // Same three hosts as ProcessImportedObjects, listed in a different order.
                return new InitializableHost[]
                {
                    InitializableHost.ServiceHost,
                    InitializableHost.Designer,
                    InitializableHost.Instance,
                };
            }
        }

        public InitializablePhase Phase
        {
            get { return InitializablePhase.BOOT; }
        }

        public string Name
        {
            get { return "Run Import Complete"; }
        }
    }
}
