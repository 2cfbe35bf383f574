/*
 * Imports the objects waiting in the local temporary import directory and then deletes the files
 * there. Runs on service, server and application hosts in every phase.
 */
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ServerManagement;
using System.IO;
using TorveNor.ServiceLayer.Utilities;

namespace RenroNix
{
    public class ImportPendingObject : IBootInitializable
    {
        public void Initialize()
        {
            DirectoryInfo directory = EntitySerializer.GetLocalTempImportDirectory();

            // The flag arguments are passed positionally as false, true, false with no filter.
            ResourcesDirectoriesHelper.ImportObjects(directory.FullName, null, false, true, false);

            // Deletion follows the import, so if ImportObjects throws, the files stay for a later
            // boot. Only top-level files are removed; subdirectories remain.
            foreach (FileInfo file in directory.GetFiles())
            {
                file.Delete();
            }

        }

        public int Ordinal => 2100;

        public InitializableHost[] Environments
        {
            get
            {
                return new InitializableHost[]
                {
                    InitializableHost.ServiceHost,
                    InitializableHost.ServerHost,
                    InitializableHost.ApplicationHost
                };
            }
        }

        public InitializablePhase Phase => InitializablePhase.All;

        public string Name => "Import Pending Objects";
    }
}
