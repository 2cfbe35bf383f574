/*
 * Boot step that has the generated tables check their table structure. It runs in the pre-service
 * phase with ordinal 400, in the Windows service, IIS and console hosts.
 */
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Utilities;

namespace RenroNix
{   
    public class CheckStructureGeneratedTables : IBootInitializable
    {
        #region IInitializable Members

        public void Initialize()
        {
            GeneratedTables.CheckTableStucture();
        }

        #endregion

        #region IInializableOrder Members

        public int Ordinal
        {
            get { return 400; }
        }

        public InitializableHost[] Environments
        {
            get { return new InitializableHost[] { InitializableHost.WindowsService, InitializableHost.IIS, InitializableHost.Console }; }
        }

        public InitializablePhase Phase
        {
            get { return InitializablePhase.PreService; }
        }

        public string Name
        {
            get { return "Check Structure Generated Tables"; }
        }



        #endregion
    }
}
