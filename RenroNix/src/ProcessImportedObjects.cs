/*
 * Boot step that calls ResourcesDirectoriesHelper.ProcessImportedObjects in the service host,
 * instance and designer environments.
 */
using TorveNor.ServiceLayer;

namespace RenroNix
{
    public class ProcessImportedObjects : IBootInitializable
    {
        public void Initialize()
        {
            ResourcesDirectoriesHelper.ProcessImportedObjects();
        }

        public int Ordinal
        {
            // Ordinal 2200 is just below RunImportComplete's 2300, the step that calls the
            // companion RunImportComplete helper on the same class.
            get { return 2200; }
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
            get { return InitializablePhase.BOOT; }
        }

        public string Name
        {
            get { return "Process Imported Objects"; }
        }
    }
}
