/*
 * Synchronizes installed modules with the set an instance should have. Non-Hyper instances sync
 * Core, Hosting and the local module only. Hyper instances build the list with GetModulesToImport
 * and delete every installed module folder not in it except Decisions.Local. They then sync the
 * rest in dependency order, sync the local module and finally update dependencies. InstanceType is
 * read only inside Initialize, so it must be set before that call.
 */
using TorveNor;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Services.ServerManagement;
using TorveNor.ServiceLayer.Services.Modules;
using TorveNor.ServiceLayer.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace RenroNix
{
    public class ImportModules : IBootInitializable, IInstanceAware
    {
        Log log = new Log("BootInitialization");

        public void Initialize()
        {
            // Normal instances sync only Core, Hosting and the local module. They never delete a
            // module. An instance that is not hyper-reactor is a normal one (GetModulesToImport).
            if(InstanceType != InstanceType.Hyper)
            {//Import Core and Hosting modules:
                // These two are synced in array order, Core before Hosting.
                string[] criticalForHosting = new string[]
                { "Decisions.Core", "Decisions.Hosting" };

                foreach(string moduleName in criticalForHosting)
                {
                    RenroNix.Modules.ModuleImporter.SyncModule(moduleName);
                }

                log.LogDebug("Synchronizing local module");
                Modules.ModuleImporter.SyncLocalModule();
            }
            else
            {
                // For Hyper this asks ControlInstanceCommunicationProxy, not the local Modules
                // directory.
                string[] modulesAvailable = GetModulesToImport(InstanceType);

                //First remove modules that are no longer available
                Folder[] modules = ModuleInstallationService.GetAllModulesFolders();

                foreach(Folder module in modules)
                {
                    // The local module is never deleted here, even though GetModulesToImport never
                    // lists it.
                    if (module.EntityName == "Decisions.Local")
                        continue;

                    else if(!modulesAvailable.Contains(module.EntityName))
                    {
                        log.LogDebug("Module '{0}' is no longer available for this instance. Deleting module...", module.EntityName);
                        // Deletion uses the folder's FolderID and happens before any sync, so
                        // dropped modules are gone before the remaining ones are refreshed.
                        ModuleInstallationService.Instance.Delete(UserContextHolder.GetCurrent(), module.FolderID);
                    }

                }
                
                //Sort module based off dependencies
                string[] modulesSorted = RenroNix.Modules.ModulesHelper.SortModules(modulesAvailable.ToArray());
                foreach (string moduleName in modulesSorted)
                {
                    // Skipped because SyncLocalModule handles the local module separately right
                    // after this loop.
                    if (moduleName == "Decisions.Local")
                        continue;
                    log.LogDebug("Synchronizing module '{0}'", moduleName);
                    RenroNix.Modules.ModuleImporter.SyncModule(moduleName);
                }

                log.LogDebug("Synchronizing local module");
                Modules.ModuleImporter.SyncLocalModule();

                // Runs last so dependencies reflect every module synced above.
                RenroNix.Modules.ModuleImporter.UpdateDependencies();
            }
        }

        /// <summary>
        /// Static, so callers outside a boot step can compute the same list. The result always
        /// begins with Decisions.Core and Decisions.Hosting.
        /// </summary>
        public static string[] GetModulesToImport(InstanceType instanceType)
        {

            //if it's not a hyper-reactor instance then we consider it a normal instance
            List<string> modules = new List<string>()
            {
                   "Decisions.Core" ,
                   "Decisions.Hosting"
            };

            //get modules
            string[] availableModules;
            //get available modules
            if (instanceType == InstanceType.Hyper)
                availableModules = ControlInstanceCommunicationProxy.GetModulesForCurrentInstance() ?? new string[]{};
            else
            {
                // Yields directory names only, one level deep, relative to the current working
                // directory.
                availableModules = new DirectoryInfo(".\\Modules").GetDirectories().Select(dir => dir.Name).ToArray();
            }

            // A null list from the proxy was replaced by an empty array, so the result is then
            // just Core and Hosting.
            foreach (string moduleName in availableModules)
            {
                // List.Contains compares ordinally and case-sensitively, so duplicates are dropped
                // while first-seen order is kept. Example: available ["Decisions.Hosting","X","X"]
                // gives ["Decisions.Core","Decisions.Hosting","X"].
                if (!modules.Contains(moduleName))
                    modules.Add(moduleName);
            }

            return modules.ToArray();
        }

        public int Ordinal => 1600;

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

        public InitializablePhase Phase
        {
            get
            {
                return InitializablePhase.All;
            }
        }

        public string Name => "Import Modules";

        public InstanceType InstanceType { get; set; }
    }
}
