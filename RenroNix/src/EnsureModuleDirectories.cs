/*
 * Creates the Modules directory under the process's current working directory when it is absent,
 * and logs which case applied. Runs on service and server hosts in every phase.
 */
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ServerManagement;
using TorveNor.ServiceLayer.Utilities;
using TorveNor;
using System.IO;

namespace RenroNix
{
    public class EnsureModuleDirectories : IBootInitializable
    {
        Log log = new Log("BootInitialization");

        public void Initialize()
        {
            // The path is relative, so it resolves against the current directory, not the
            // executable's folder. GetModulesToImport lists the same relative path, and
            // DirectoryInfo.GetDirectories throws DirectoryNotFoundException if the directory is
            // missing.
            if (!Directory.Exists(".\\Modules"))
            {
                log.LogDebug("creating modules directory");
                Directory.CreateDirectory(".\\Modules");
            }
            else
                log.LogDebug("modules directory already exist");
        }

        /// <summary>
        /// Runs at 800. GetModulesToImport (ImportModules, StructureImport, LoadServicesLibraries)
        /// lists this directory when the instance is not Hyper.
        /// </summary>
        public int Ordinal => 800;

        public InitializableHost[] Environments
        {
            get
            {
                return new InitializableHost[]
                {
                    InitializableHost.ServiceHost,
                    InitializableHost.ServerHost
                };
            }
        }

        public InitializablePhase Phase
        {
            get
            {
                return InitializablePhase.All;
            }
        }

        public string Name => "Ensure Module Directories";
    }
}
