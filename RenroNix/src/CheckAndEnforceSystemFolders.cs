/*
 * Boot step that has the system folders checked and initialized before services start. It runs
 * with ordinal 500 in the pre-service phase and is the only step here that also lists the control
 * instance host.
 */
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Utilities;

namespace RenroNix
{   
    public class CheckAndEnforceSystemFolders : IBootInitializable
    {
        #region IInitializable Members

        public void Initialize()
        {
            SystemFolders.CheckAndInitialize();
        }

        #endregion

        #region IInializableOrder Members

        public int Ordinal
        {
            get { return 500; }
        }

        public InitializableHost[] Environments
        {
            get { return new InitializableHost[] { InitializableHost.WindowsService, InitializableHost.IIS, InitializableHost.Console, InitializableHost.ControlInstance }; }
        }

        public InitializablePhase Phase
        {
            get { return InitializablePhase.PreService; }
        }

        public string Name
        {
            get { return "Check and Enforce System Folders"; }
        }



        #endregion
    }
}
