/*
 * Brings the stored module folders in line with the modules available for this instance type, then
 * imports module objects and reports whether any were queued. Initialize deletes stored module
 * folders whose names are missing from the available list. It then imports objects for each
 * remaining module that ModuleImporter reports as needing an update. Last, it prepares the
 * Decisions.Local directory tree and imports from it on every run. The count of queued objects is
 * kept in a field that NeedsRestart reads after Initialize.
 */
using System;
using System.IO;
using System.Reflection;
using System.Linq;

using TorveNor;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services;
using TorveNor.ServiceLayer.Services.Modules;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Data.ORMapper;
using RenroNix.Modules;

namespace RenroNix
{
    public class StructureImport : IBootInitializable, IBootInitalizeRestartCheck, IInstanceAware
    {
        private Log log = new Log("BootInitialization");
        /// <summary>
        /// Count taken from the local module import in the latest Initialize call; NeedsRestart is
        /// true whenever it is above zero.
        /// </summary>
        private int structuresImportedInCurrentRun = 0;

        #region IBootInitializable Members

        public void Initialize()
        {
            // Reset first, so if Initialize throws before the count is taken, NeedsRestart does
            // not report an earlier call's count.
            structuresImportedInCurrentRun = 0;
            // verify that all the modules that we have data for in the database, still existing in the DirectoryCatalog
            string[] modules = ImportModules.GetModulesToImport(InstanceType);
            // delete all modules that are no longer there
            Folder[] existingModuleFolders = ModuleInstallationService.GetAllModulesFolders();
            foreach (var folder in existingModuleFolders)
            {
                // Decisions.Local is never deleted here, whether or not it appears in the
                // available list.
                if (folder.EntityName == "Decisions.Local")
                {
                    continue;
                }
                else if (!modules.Contains(folder.EntityName))
                {
                    log.LogDebug(null, "Module '{0}' is no longer available for this instance. Deleting module...", folder.EntityName);
                    ModuleInstallationService.Instance.Delete(UserContextHolder.GetCurrent(), folder.FolderID);
                }
            }//end foreach
            // The loop below imports modules in the order ModulesHelper.SortModules returns, not
            // the order of the fetched list.
            string[] sorted = ModulesHelper.SortModules(modules.ToArray());

            foreach (string moduleName in sorted)
            {
                if (moduleName == "Decisions.Local")
                {
                    continue;
                }

                log.LogDebug(null, "importing objects");
                // The path is relative, so it resolves against the process's current directory; a
                // module named Billing gives .\Modules\Billing\ImportedObjects.
                string moduleDirPath = Path.Combine(".\\Modules", moduleName);
                string importPath = Path.Combine(moduleDirPath, "ImportedObjects");
                if (!Directory.Exists(importPath)) Directory.CreateDirectory(importPath);

                // The ImportedObjects directory is created even when nothing is imported; objects
                // are imported only for modules that need an update.
                if (ModuleImporter.CheckIfModuleNeedsUpdate(moduleName))
                {
                    ResourcesDirectoriesHelper.ImportObjects(importPath, moduleName, true, true, true);
                }
                log.LogDebug(null, "Synchronizing module '{0}'", moduleName);
            }//end foreach
            log.LogDebug(null, "Synchronizing local module");
           
            log.LogDebug(null, "importing objects");
            string localModuleDir = Path.Combine(".\\Modules", "Decisions.Local");
            // Unlike the other modules, the local module is imported on every run with no update
            // check, after its directory tree is created.
            SetupLocalModuleDirectories();
            ResourcesDirectoriesHelper.ImportObjects(Path.Combine(localModuleDir,"ImportedObjects"), "Decisions.Local", true, true, true);
            // The queued-object count is taken before ProcessImportedObjects runs; a result of 0
            // leaves NeedsRestart false.
            structuresImportedInCurrentRun = ResourcesDirectoriesHelper.GetObjectsToImportCount();
          
            ResourcesDirectoriesHelper.ProcessImportedObjects();
            ModuleImporter.UpdateDependenciesWorker(false);
            
        }

        /// <summary>
        /// Creates the Decisions.Local folder and its fixed set of subfolders, each only when
        /// missing, so calling it on every boot keeps what already exists.
        /// </summary>
        protected void SetupLocalModuleDirectories()
        {
            string localModuleDir = Path.Combine(".\\Modules", "Decisions.Local");
            if (!Directory.Exists(localModuleDir)) Directory.CreateDirectory(localModuleDir);

            string localModuleServicesDlls = Path.Combine(localModuleDir, "ServicesDlls");
            if (!Directory.Exists(localModuleServicesDlls)) Directory.CreateDirectory(localModuleServicesDlls);

            string localModuleCLIDlls = Path.Combine(localModuleDir, "CLIDlls");
            if (!Directory.Exists(localModuleCLIDlls)) Directory.CreateDirectory(localModuleCLIDlls);

            log.LogDebug(null, "installing web dlls");
            string localModuleWebHostFiles = Path.Combine(localModuleDir, "WebHostFiles");
            if (!Directory.Exists(localModuleWebHostFiles)) Directory.CreateDirectory(localModuleWebHostFiles);

            string localModuleWebPages = Path.Combine(localModuleDir, "WebPages");
            if (!Directory.Exists(localModuleWebPages)) Directory.CreateDirectory(localModuleWebPages);

            string localModuleSilverlightDlls = Path.Combine(localModuleDir, "SilverlightDlls");
            if (!Directory.Exists(localModuleSilverlightDlls)) Directory.CreateDirectory(localModuleSilverlightDlls);

            string localModuleAgentDlls = Path.Combine(localModuleDir, "AgentDlls");
            if (!Directory.Exists(localModuleAgentDlls)) Directory.CreateDirectory(localModuleAgentDlls);
            //SQL
            string sqlDir = Path.Combine(localModuleDir, "SQL");
            // The SQL folder gets a subfolder named after the configured database type, giving
            // .\Modules\Decisions.Local\SQL\<type>.
            sqlDir = Path.Combine(sqlDir, Settings.GetSettings().DataBaseType.ToString());
            if (!Directory.Exists(sqlDir)) Directory.CreateDirectory(sqlDir);

            string localInstallDir = Path.Combine(localModuleDir, "InstallScripts");
            if (!Directory.Exists(localInstallDir)) Directory.CreateDirectory(localInstallDir);

            string localModuleObjectsImported = Path.Combine(localModuleDir, "ImportedObjects");
            if (!Directory.Exists(localModuleObjectsImported)) Directory.CreateDirectory(localModuleObjectsImported);
        }

        public int Ordinal
        {
            get { return 1400; }
        }

        public InitializableHost[] Environments
        {
            get 
            {
                return new[] { InitializableHost.ControlInstance, InitializableHost.DesktopInstance, InitializableHost.MultiUserInstance };
            }
        }

        public InitializablePhase Phase
        {
            get { return InitializablePhase.BootInitialization; }
        }

        public string Name
        {
            get { return "Structure Import"; }
        }

        public bool NeedsRestart 
        { 
            get {
                // True only when the latest Initialize found at least one object to import; before
                // any call the count is 0, so it is false.
                if (structuresImportedInCurrentRun > 0) return true;
                return false;
            }
        }

        /// <summary>
        /// Passed to ImportModules.GetModulesToImport, so it decides which module folders are kept
        /// and which modules are imported.
        /// </summary>
        public InstanceType InstanceType
        {
            get;
            set;
        }


        #endregion
    }
}
