/*
 * Boot step that removes one fixed, named module through ModuleImporter. It runs in the
 * pre-service phase with ordinal 1000, in the Windows service and console hosts only.
 */
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Utilities;
using RenroNix.Modules;

namespace RenroNix
{
    // Cleanup Decisions.ApplicationStore because it doesn't work with the unpacker (creates a nested folder)
    public class CleanupOldModules : IBootInitializable
    {
        #region IInitializable Members

        public void Initialize()
        {
            // The module name is a literal; this step touches no other module.
            ModuleImporter.CleanupModule("Decisions.ApplicationStore");
        }

        #endregion

        #region IInializableOrder Members

        public int Ordinal
        {
            get { return 1000; }
        }

        public InitializableHost[] Environments
        {
            get { return new InitializableHost[] { InitializableHost.WindowsService, InitializableHost.Console }; }
        }

        public InitializablePhase Phase
        {
            get { return InitializablePhase.PreService; }
        }

        public string Name
        {
            get { return "Cleanup Old Modules"; }
        }



        #endregion
    }
}
