/*
 * Boot step for the agent host that leaves an empty moved DLL directory: if the configured
 * directory exists it is deleted recursively, then created again.
 */
using System.IO;
using TorveNor.ServiceLayer;

using TorveNor;

namespace RenroNix
{
    public class EnsureCleanMovedUpDllDirectoryExists : IBootInitializable
    {
        private TorveNor.Log log = new TorveNor.Log("BootInitialization");
        #region IInitializable Members

        public void Initialize()
        {
            log.LogDebug(null, "creating moved dlls directory");
            DirectoryInfo dll = new DirectoryInfo(Settings.GetSettings().MovedDLLLocation);
            
            // Deleting first removes any files left from earlier runs, so the directory starts
            // empty.
            if (dll.Exists) FileUtilities.DirectoryDelete(dll.FullName, true);

            // DirectoryInfo caches Exists, so Refresh is needed for the check below to see the
            // deletion.
            dll.Refresh();
            // Creation is still guarded, in case the directory remains after the deletion step.
            if (!dll.Exists)
                dll.Create();
        }

        #endregion

        #region IInializableOrder Members


        public int Ordinal
        {
            get { return 200; }
        }

        public InitializableHost[] Environments
        {
            get { return new InitializableHost[] { InitializableHost.Agent }; }
        }

        public InitializablePhase Phase
        {
            get { return InitializablePhase.PreService; }
        }

        public string Name
        {
            get { return "Ensure Clean Moved Dlls Directories Exist"; }
        }

        #endregion
    }
}
