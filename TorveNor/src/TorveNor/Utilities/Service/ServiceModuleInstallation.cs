using System;
using System.IO;

namespace TorveNor.Utilities.Service
{
    /// <summary>
    /// Records the modules changed by an import in a file beside the server, so that other instances (AppDomains) see
    /// that modules were installed, and when.
    /// </summary>
    public static class ServiceModuleInstallation
    {
        private static string InstallFile => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules", "ChangedModules.txt");

        /// <summary>Set when the local module (Decisions.Local) had files to install in this run.</summary>
        public static bool LocalModuleHasData { get; set; }

        public static bool HasAnyChanges => File.Exists(InstallFile);

        public static DateTime GetInstallFileTime()
        {
            return File.GetLastWriteTime(InstallFile);
        }

        public static void AddChangedModule(string moduleName)
        {
            FileUtilities.CheckExistsAndCreateDir(Path.GetDirectoryName(InstallFile));
            File.AppendAllText(InstallFile, moduleName + Environment.NewLine);
        }
    }
}
