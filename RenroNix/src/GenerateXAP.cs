/*
 * Calls XAPGeneratorHelper.GenerateXAP at boot on service hosts only. Its phase is RunOnly, while
 * every other step here uses All.
 */
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ServerManagement;
using TorveNor.ServiceLayer.Utilities;
using TorveNor;

namespace RenroNix
{
    public class GenerateXAP : IBootInitializable
    {
        public void Initialize()
        {
            // No exception handling here, so any failure from the generator propagates to the
            // caller unwrapped.
            XAPGeneratorHelper.GenerateXAP();
        }

        public int Ordinal => 500;

        public InitializableHost[] Environments
        {
            get
            {
                return new InitializableHost[]
                {
                    InitializableHost.ServiceHost
                };
            }
        }

        public InitializablePhase Phase
        {
            get
            {
                return InitializablePhase.RunOnly;
            }
        }

        public string Name => "Generate XAP";
    }
}
