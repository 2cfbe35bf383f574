/*
 * Imports module packages from the .\Modules directory, relative to the process working directory.
 * It unpacks zips, installs service, CLI, web, Silverlight and agent libraries, runs SQL and
 * install scripts, imports objects, and records the import on the module's folder. SyncModule
 * compares the zip's size and write time with the values stored in the folder's ModuleInstallation
 * extension data, and calls ImportModuleFromDirectory when they differ or the module was never
 * imported. The local module takes its own path: SyncLocalModule always runs
 * ImportLocalModuleFromDirectory, which installs only files that NeedsInstallation reports, then
 * builds and imports service clients. UpdateDependenciesWorker later saves every post-processed
 * imported object as a module resource under a system user context.
 */
using TorveNor;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Services.Module;
using TorveNor.ServiceLayer.Services.Modules;
using TorveNor.ServiceLayer.Services.ServiceManagement;
using TorveNor.ServiceLayer.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;

namespace RenroNix.Modules
{
	/// <summary>
	/// Static state is limited to the lazily created installation service and the shared log, so
	/// every method can be called without setup.
	/// </summary>
	public static class ModuleImporter
	{
		private static ModuleInstallationService moduleService;
		/// <summary>
		/// Created on first read and reused afterwards; within this class only CleanupModule uses
		/// it.
		/// </summary>
		public static ModuleInstallationService ModuleService
		{
			get
			{
				if (moduleService == null)
					moduleService = new ModuleInstallationService();
				return moduleService;
			}
		}
		/// <summary>
		/// Expects two generated client assemblies in the module's ServiceClientDlls folder, named
		/// from the module name: for module Foo, Foo.ServicesClients.Net.dll and
		/// Foo.ServicesClients.SL.dll. The files are first copied into the module's resource
		/// directories and then installed as resources, so both files must exist beforehand or
		/// File.Copy throws.
		/// </summary>
		public static void ImportModuleServicesClients(string moduleName) 
		{
			if (moduleName == null)
				throw new ArgumentNullException("moduleName");

			//locations
			string moduleLocation = ".\\Modules\\" + moduleName;
			string servicesClientsDlls = moduleLocation + "\\ServiceClientDlls";

			//build names
			string clientsDllPerFileNameSL = moduleName + ".ServicesClients.SL.dll";
            string clientsDllPerFileNameNS = moduleName + ".ServicesClients.Net.dll";
			
            //build locations
            string clientsDllPerFileSLPath = Path.Combine(servicesClientsDlls, clientsDllPerFileNameSL);
            string clientsDllPerFileNSPath = Path.Combine(servicesClientsDlls, clientsDllPerFileNameNS);
            
            log.LogDebug("copying services clients to resources dirs");
            //copy clients
            File.Copy(clientsDllPerFileNSPath, moduleLocation + "\\" + AbstractServiceResource.GetResourceDirName(typeof(CliLibrary)) + "\\" + clientsDllPerFileNameNS, true);
			File.Copy(clientsDllPerFileNSPath, moduleLocation + "\\" + AbstractServiceResource.GetResourceDirName(typeof(WebLibrary)) + "\\" + clientsDllPerFileNameNS, true);
			File.Copy(clientsDllPerFileSLPath, moduleLocation + "\\" + AbstractServiceResource.GetResourceDirName(typeof(SilverLightLibrary)) + "\\" + clientsDllPerFileNameSL, true);

			//service clients installations
			log.LogDebug("installing services clients as resources");
			// The pattern argument is the exact client file name, so only that file matches. It is
			// installed once for each of the two types listed.
			InstallResourceFromDirectory(servicesClientsDlls, moduleName, new InstallType[] { InstallType.CliLibrary, InstallType.WebLibrary }, clientsDllPerFileNameNS);
			InstallResourceFromDirectory(servicesClientsDlls, moduleName, InstallType.SilverLightLibrary, clientsDllPerFileNameSL);
		}

		/// <summary>
		/// Every subfolder is created if it is missing, so the later file listings never fail on an
		/// empty local module. Each stage installs only the files that
		/// ServiceInstaller.NeedsInstallation reports, so calling this again with unchanged files
		/// installs nothing. The order matters: services must be installed before clients are built
		/// from them, and clients are imported before scripts and objects.
		/// </summary>
		public static void ImportLocalModuleFromDirectory()
		{
			string localModuleDirectory = Path.Combine(new string[] { Path.Combine(".\\Modules", "Decisions.Local") });

			//services dlls
			log.LogDebug("installing Services Dlls");
			string servicesDllsPath = Path.Combine(localModuleDirectory, "ServicesDlls");
			if (!Directory.Exists(servicesDllsPath))
				Directory.CreateDirectory(servicesDllsPath);
			// True only when at least one service dll was newly installed in this run. It is the
			// condition for rebuilding the client assemblies further down.
			bool hasServicesDlls = InstallServicesFromLocalModuleDirectory(servicesDllsPath);

			//cli dlls
			log.LogDebug("installing cli dlls");
			string cliDllsPath = Path.Combine(localModuleDirectory, "CLIDlls");
			if (!Directory.Exists(cliDllsPath))
				Directory.CreateDirectory(cliDllsPath);
			InstallModuleResourcesDirectoryIfNewer(cliDllsPath, new InstallType[] { InstallType.CliLibrary }, "*.dll");

			//web dlls
			log.LogDebug("installing web dlls");
			string webDllsPath = Path.Combine(localModuleDirectory, "WebHostFiles");
			if (!Directory.Exists(webDllsPath))
				Directory.CreateDirectory(webDllsPath);
			InstallModuleResourcesDirectoryIfNewer(webDllsPath, new InstallType[] { InstallType.WebLibrary }, "*.dll");

			//web pages
			log.LogDebug("installing web pages");
			string webPagesPath = Path.Combine(localModuleDirectory, "WebPages");
			if (!Directory.Exists(webPagesPath))
				Directory.CreateDirectory(webPagesPath);
			InstallModuleResourcesDirectoryIfNewer(webPagesPath, new InstallType[] { InstallType.WebPagesFile }, "*.zip");

			//silverlight pages
			string silverlightPagesPath = Path.Combine(localModuleDirectory, "SilverlightDlls");
			if (!Directory.Exists(silverlightPagesPath))
				Directory.CreateDirectory(silverlightPagesPath);
			log.LogDebug("installing silverlight dlls");
			var silverInstallPaths = InstallModuleResourcesDirectoryIfNewer(silverlightPagesPath, new InstallType[] { InstallType.SilverLightLibrary }, "*.dll");
			// The generated Silverlight client assembly of the local module is installed like the
			// other dlls but is dropped here, so it is never passed to component registration. The
			// name comparison ignores case.
			silverInstallPaths = silverInstallPaths.Where(fileInfo => string.Compare(fileInfo.Name, "Decisions.Local.ServicesClients.SL.dll", StringComparison.InvariantCultureIgnoreCase) != 0).ToArray();
			// Initialization mode is opened only if some Silverlight assembly other than the
			// client was newly installed. A run with nothing new skips the TurnOn/TurnOff pair.
			if (silverInstallPaths.Length > 0)
			{
				log.LogDebug("turning on initialization mode");
				// A single session covers all assemblies. The finally block passes the same
				// session ID to TurnOff even if registration or logging throws.
				string sessionID = InitializationHelper.TurnOn();
				if (sessionID == null)
					throw new Exception("session id returned by InitializationHelper.TurnOn is null");
				try
				{
					foreach (var installPath in silverInstallPaths)
					{
						log.LogDebug("registering components from silverlight assembly script '{0}'", installPath.FullName);
						// A failure in one assembly is logged and skipped, so the remaining
						// assemblies still get registered in the same session.
						try
						{
							InitializationHelper.RegisterComponentsAssembly(installPath.FullName, sessionID);
						}
						catch (Exception err)
						{
							log.LogError(err, String.Format("error registering components from assembly '{0}'", installPath.FullName));
						}
					}
				}
				finally
				{
					log.LogDebug("turning off initialization mode");
					InitializationHelper.TurnOff(sessionID);
				}
			}

			//agent dlls
			log.LogDebug("installing agent dlls");
			string agentDllsPath = Path.Combine(localModuleDirectory, "AgentDlls");
			if (!Directory.Exists(agentDllsPath))
				Directory.CreateDirectory(agentDllsPath);
			InstallModuleResourcesDirectoryIfNewer(agentDllsPath, new InstallType[] { InstallType.AgentLibrary }, "*.dll");

			//build and import module clients
			if (hasServicesDlls && (Settings.InstanceSettings.TypeOfInstance == TorveNor.ServiceLayer.Utilities.InstanceType.EditingEngine || Settings.InstanceSettings.TypeOfInstance == TorveNor.ServiceLayer.Utilities.InstanceType.Bundle || Settings.InstanceSettings.TypeOfInstance == TorveNor.ServiceLayer.Utilities.InstanceType.Server))
			{
				// build local module clients to be imported as clients' libraries and services dlls are installed now for local module
				log.LogDebug("building local module clients dlls");
				BuildLocalModuleClients();
				log.LogDebug("importing local module clients dlls as resources");
				ImportModuleServicesClients("Decisions.Local");
			}

			//sql scripts
			log.LogDebug("installing sql scripts");
			string sqlScriptsPath = Path.Combine(localModuleDirectory, "SQL");
			// SQL scripts come from a subfolder named by the configured database type's
			// ToString(), so scripts for other database types in sibling folders are ignored.
			sqlScriptsPath = Path.Combine(sqlScriptsPath, Settings.GetSettings().DataBaseType.ToString());
			if (!Directory.Exists(sqlScriptsPath))
				Directory.CreateDirectory(sqlScriptsPath);
			// The local module passes its own name and true here, while ImportModuleFromDirectory
			// passes null and false to the same helper.
			ResourcesDirectoriesHelper.InstallSQLScripts(sqlScriptsPath, "Decisions.Local", true);

			//scripts
			log.LogDebug("installing scripts");
			string scriptsPath = Path.Combine(localModuleDirectory, "InstallScripts");
			if (!Directory.Exists(scriptsPath))
				Directory.CreateDirectory(scriptsPath);
			ResourcesDirectoriesHelper.InstallScriptsFromDirectory(scriptsPath, "Decisions.Local", true);

			//object & objects
			log.LogDebug("importing objects");
			string objectsDir = Path.Combine(localModuleDirectory, "ImportedObjects");
			if (!Directory.Exists(objectsDir))
				Directory.CreateDirectory(objectsDir);
			ResourcesDirectoriesHelper.ImportObjects(objectsDir, "Decisions.Local", true, true, false);
		}
	
		/// <summary>
		/// Installs every matching file in the module directory without any newer-than check,
		/// unlike the local-module path; repeated calls reinstall everything. Only path is checked
		/// for null, and moduleName is passed through as given. Each subfolder is created when
		/// absent so the listings below do not throw.
		/// </summary>
		public static void ImportModuleFromDirectory(string path, string moduleName)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			//services dlls
			log.LogDebug("installing Services Dlls");
			string servicesDllsPath = Path.Combine(path, "ServicesDlls");
			if (!Directory.Exists(servicesDllsPath))
				Directory.CreateDirectory(servicesDllsPath);
			// Dependency modules' service dlls are loaded inside this call before this module's
			// own dlls are installed.
			InstallServicesFromDirectory(servicesDllsPath, moduleName, false);
            // The license policy is told about the module only after its service assemblies have
            // been installed, and it receives the services directory path.
            TorveNor.LicensePolicyRegistry.GetLicensePolicy().OnModuleInstall(moduleName, servicesDllsPath);

            //cli dlls
			log.LogDebug("installing cli dlls");
            string cliDllsPath = Path.Combine(path, "CLIDlls");
            if (!Directory.Exists(cliDllsPath))
                Directory.CreateDirectory(cliDllsPath);
            InstallResourceFromDirectory(cliDllsPath, moduleName, InstallType.CliLibrary, "*.dll");

			//web dlls
            log.LogDebug("installing web dlls");
			string webHostFilesPath = Path.Combine(path, "WebHostFiles");
			if (!Directory.Exists(webHostFilesPath))
				Directory.CreateDirectory(webHostFilesPath);
			InstallResourceFromDirectory(webHostFilesPath, moduleName, InstallType.WebLibrary, "*.dll");

			//web pages
            log.LogDebug("installing web pages");
			string webPagesPath = Path.Combine(path, "WebPages");
			if (!Directory.Exists(webPagesPath))
				Directory.CreateDirectory(webPagesPath);
			InstallResourceFromDirectory(webPagesPath, moduleName, InstallType.WebPagesFile, "*.zip"); // only zips

			//silverlight
			string silverlightDllsPath = Path.Combine(path, "SilverlightDlls");
			if (!Directory.Exists(silverlightDllsPath))
				Directory.CreateDirectory(silverlightDllsPath);
            log.LogDebug("installing silverlight dlls");
            InstallResourceFromDirectory(silverlightDllsPath, moduleName, InstallType.SilverLightLibrary, "*.dll");
            // Components.xml is optional. When present it is read as an array of SilverComponent
            // under a root element named Components. The reader settings reject DTDs with an
            // XmlException and resolve no external resources.
            if (System.IO.File.Exists(Path.Combine(silverlightDllsPath, "Components.xml")))
            {
                FileStream fstream = System.IO.File.OpenRead(Path.Combine(silverlightDllsPath, "Components.xml"));
                XmlReader xmlReader = XmlReader.Create(fstream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(SilverComponent[]), new XmlRootAttribute("Components"));
                var components = (TorveNor.ServiceLayer.Services.ServiceManagement.SilverComponent[])xmlSerializer.Deserialize(xmlReader);
                // Runs after the Silverlight dlls are installed. InstallComponent skips components
                // that are already registered, so re-importing does not duplicate them.
                InstallComponent(components);
            }

			//agent dlls
			log.LogDebug("installing agent dlls");
			string agentDllsPath = Path.Combine(path, "AgentDlls");
			if (!Directory.Exists(agentDllsPath))
				Directory.CreateDirectory(agentDllsPath);
			// Agent resources accept both .dll and .exe files; a file that matches both patterns
			// is installed only once.
			InstallResourceFromDirectory(agentDllsPath, moduleName, InstallType.AgentLibrary, "*.dll", "*.exe");

			// sql scripts
			log.LogDebug("installing sql scripts");
			string sqlScriptsPath = Path.Combine(path, "SQL");
			sqlScriptsPath = Path.Combine(sqlScriptsPath, Settings.GetSettings().DataBaseType.ToString());

			if (!Directory.Exists(sqlScriptsPath))
				Directory.CreateDirectory(sqlScriptsPath);
			// Regular modules pass a null module name and false, in contrast to the local module's
			// call.
			ResourcesDirectoriesHelper.InstallSQLScripts(sqlScriptsPath, null, false);

			// scripts
			log.LogDebug("installing scripts");
			string scriptsPath = Path.Combine(path, "InstallScripts");
			if (!Directory.Exists(scriptsPath))
				Directory.CreateDirectory(scriptsPath);
			ResourcesDirectoriesHelper.InstallScriptsFromDirectory(scriptsPath, null, false);

			// objectsImports
			log.LogDebug("importing objects");
			string objectsDir = Path.Combine(path, "ImportedObjects");
			if (!Directory.Exists(objectsDir))
				Directory.CreateDirectory(objectsDir);
			// Uses the same flags as the local module's object import, differing only in the
			// module name passed.
			ResourcesDirectoriesHelper.ImportObjects(objectsDir, moduleName, true, true, false);
		}

        /// <summary>
        /// Makes two passes over the zips in .\Modules, using the ImportedResources record kept for
        /// that directory. Zips the record reports as not imported are unpacked and then added, or
        /// updated if an entry with that name exists. Zips already recorded are checked again. An
        /// entry whose file is gone is removed. A module is re-unpacked and flagged with
        /// AddChangedModule when its directory or importInfo.txt is missing, or when the stored
        /// size or write time differs. The first pass does not flag modules as changed.
        /// </summary>
        public static void UnpackModules()
        {
            var modulesPath = ".\\Modules";
            TorveNor.Utilities.ImportedResources modulesStatus = new TorveNor.Utilities.ImportedResources(modulesPath);

            var newModulesZipFiles = modulesStatus.GetAllNonImportedResources("*.zip");
            foreach (var f in newModulesZipFiles)
            {
                // The module name is the zip name without its extension: Foo.zip gives Foo.
                // UnpackModule takes the name, not the file path.
                string moduleName = Path.GetFileNameWithoutExtension(f.Name);

                ModuleInstallationService.UnpackModule(moduleName);

                // Choosing between update and add keeps one entry per zip name in the status
                // record.
                if (modulesStatus.ContainsResource(f.Name))
                    modulesStatus.UpdateResource(f);
                else
                    modulesStatus.AddResource(f);
            }

            var modifiedModulesZipFiles = modulesStatus.GetAllImportedResources("*.zip");
            foreach (var f in modifiedModulesZipFiles)
            {
                if (!f.Exists)
                {
                    modulesStatus.RemoveResource(f.Name);
                    continue;
                }

                string moduleName = Path.GetFileNameWithoutExtension(f.Name);
                if (Directory.Exists(Path.Combine(modulesPath, moduleName)) == false)
                {
                    ModuleInstallationService.UnpackModule(moduleName);
                    TorveNor.Utilities.Service.ServiceModuleInstallation.AddChangedModule(moduleName);
                    continue;
                }

                // importInfo.txt sits inside the unpacked module directory and is the only record
                // of which zip version was unpacked there.
                string moduleImportCheckFile = Path.Combine(modulesPath, moduleName, "importInfo.txt");
                if (File.Exists(moduleImportCheckFile) == false)
                {
                    ModuleInstallationService.UnpackModule(moduleName);
                    TorveNor.Utilities.Service.ServiceModuleInstallation.AddChangedModule(moduleName);
                    continue;
                }

                var lines = File.ReadAllLines(moduleImportCheckFile);
                // The first line holds the zip size in bytes and the second holds its last write
                // time as text. Both are compared with the live file as strings, so any difference
                // in the text counts as a change: a stored "2048" against a current length of 2050
                // triggers a re-unpack.
                var fileSizeFromFile = lines[0];
                var fileLastModifiedFromFile = lines[1];

                if (f.LastWriteTime.ToString() != fileLastModifiedFromFile || f.Length.ToString() != fileSizeFromFile)
                {
                    ModuleInstallationService.UnpackModule(moduleName);
                    TorveNor.Utilities.Service.ServiceModuleInstallation.AddChangedModule(moduleName);
                    continue;
                }
            }
        }

        /// <summary>
        /// Returns true when the module has no folder yet, or when it is marked imported and its
        /// zip differs from the stored values. A folder whose module is not marked imported returns
        /// false. For an imported module, a missing zip throws instead of returning.
        /// </summary>
        public static bool CheckIfModuleNeedsUpdate(string moduleName)
        {
            var moduleFolder = ModuleInstallationService.GetModuleFolder(moduleName);

            if (moduleFolder == null)
                return true;

            if (moduleFolder != null)
            {
                ModuleInstallation moduleInstallation = moduleFolder.GetExtensionData<ModuleInstallation>();
                if (moduleInstallation.IsImported)
                {
                    FileInfo packageInfo = new FileInfo(Path.Combine(".\\Modules", moduleName + ".zip"));
                    if (!packageInfo.Exists)
                        throw (new Exception(string.Format("Module '{0}' package (zip) was not found at '{1}'", moduleName, packageInfo.FullName)));

                    // The write-time tolerance is one second, which is 10,000,000 ticks. For
                    // example, a stored time of 10:00:00.4 against a zip time of 10:00:01.2
                    // differs by 0.8 s and does not count, so only a size change would return
                    // true.
                    if (Math.Abs(moduleInstallation.PackageLastModified.Ticks - packageInfo.LastWriteTime.Ticks) >= TimeSpan.FromSeconds(1).Ticks || moduleInstallation.PackageSize != packageInfo.Length)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Will import a module package if the zip has changed.
        /// </summary>
        /// <param name="moduleName"></param>
        /// <returns>bool indicating whether the import was done</returns>
        public static bool SyncModule(string moduleName)
        {
            bool performedSync = false;
            var folder = ModuleInstallationService.GetModuleFolder(moduleName);
            ModuleInstallation module = null;
            // The zip path is built from the module name under .\Modules. The zip must exist for a
            // module already marked imported, and its length and write time are stored after the
            // import.
            FileInfo packageInfo = new FileInfo(Path.Combine(".\\Modules", moduleName + ".zip"));
            if(folder != null)
            {
                module = folder.GetExtensionData<ModuleInstallation>();
            }

            if (module != null && module.IsImported)
            {
                if(!packageInfo.Exists)
                {
                    throw (new Exception(string.Format("Module '{0}' package (zip) was not found at '{1}'", moduleName, packageInfo.FullName)));
                }
            }

            //check if module has changed, in terms of package date and size
            if (folder == null || (!module.IsImported || !(Math.Abs(module.PackageLastModified.Ticks - packageInfo.LastWriteTime.Ticks) < TimeSpan.FromSeconds(1).Ticks && module.PackageSize == packageInfo.Length)))
            {
                performedSync = true;

                // The module is flagged as changed before any import work starts. If the import
                // later throws, the folder is not saved, so the stored package data stays as it
                // was and the next call tries again.
                TorveNor.Utilities.Service.ServiceModuleInstallation.AddChangedModule(moduleName);

                if (folder == null)
                {
                    // The module folder is created on first import. A null ID, or a folder that
                    // cannot be read back, stops the sync with an exception before anything is
                    // installed.
                    var folderID = ModuleInstallationService.Instance.CreateModule(UserContextHolder.GetCurrent(), moduleName, false);
                    if (folderID == null)
                        throw new Exception("null id returned by CreateModule API");
                    folder = FolderService.Instance.GetByID(UserContextHolder.GetCurrent(), folderID);
                    if (folder == null)
                        throw new FolderNotFoundException(string.Format("module folder '{0}' does not exist", folderID)) { FolderID = folderID };
                }

                //import module
                var modulePath = Path.Combine(".\\Modules", moduleName);
                log.LogDebug(string.Format("importing {0} module", moduleName));
                if (!Directory.Exists(modulePath))
                    throw (new Exception(string.Format("Module '{0}' directory was not found. Path = '{1}'", moduleName, modulePath)));

                // Requires the unpacked module directory, checked just above. Every resource in it
                // is installed without a newer-than check.
                ImportModuleFromDirectory(modulePath, moduleName);

                //update module's folder
                folder.GetExtensionData<TorveNor.ServiceLayer.Services.Modules.ModuleInstallation>().IsImported = true;
                folder.GetExtensionData<TorveNor.ServiceLayer.Services.Modules.ModuleInstallation>().IsInstalled = true;
                folder.GetExtensionData<TorveNor.ServiceLayer.Services.Modules.ModuleInstallation>().PackageSize = packageInfo.Length;
                folder.GetExtensionData<TorveNor.ServiceLayer.Services.Modules.ModuleInstallation>().PackageLastModified = packageInfo.LastWriteTime;

                //get version from module.xml
                var moduleXML = Path.Combine(modulePath, "Module.xml");
                log.LogDebug("getting module version from " + moduleXML);
                // Module.xml is optional. The version is copied whenever the file reads
                // successfully. The compiled date is copied only when later than
                // DateTime.MinValue, and the compiled server only when it is non-empty, so
                // otherwise the previous values stay.
                if (File.Exists(moduleXML))
                {
                    var info = ModuleInfo.Read(moduleXML);
                    if (info != null)
                    {
                        folder.GetExtensionData<TorveNor.ServiceLayer.Services.Modules.ModuleInstallation>().Version = info.Version;
                        if (info.CompiledOnDate > DateTime.MinValue)
                        {
                            folder.GetExtensionData<TorveNor.ServiceLayer.Services.Modules.ModuleInstallation>().ModuleCompiledOnDate = info.CompiledOnDate;
                        }

                        if (!string.IsNullOrEmpty(info.CompiledOnServer))
                        {
                            folder.GetExtensionData<TorveNor.ServiceLayer.Services.Modules.ModuleInstallation>().ModuleCompiledOnServer = info.CompiledOnServer;
                        }
                    }
                }

                FolderService.Instance.Save(UserContextHolder.GetCurrent(), folder);
            }

            return performedSync;
        }

		/// <summary>
		/// There is no change detection at this level: every call runs the full local import and
		/// relies on the per-file NeedsInstallation checks. The folder is created when missing, in
		/// the same way as in SyncModule.
		/// </summary>
		public static void SyncLocalModule()
		{
			var folder = ModuleInstallationService.GetModuleFolder("Decisions.Local");
			if (folder == null)
			{
				if (folder == null)
				{
					var folderID = ModuleInstallationService.Instance.CreateModule(UserContextHolder.GetCurrent(), "Decisions.Local", false);
					if (folderID == null)
						throw new Exception("null id returned by CreateModule API");
					folder = FolderService.Instance.GetByID(UserContextHolder.GetCurrent(), folderID);
					if (folder == null)
						throw new FolderNotFoundException(string.Format("module folder '{0}' does not exist", folderID)) { FolderID = folderID };
				}
			}

			//import module
			var modulePath = Path.Combine(".\\Modules", "Decisions.Local");
			log.LogDebug(string.Format("importing {0} module", "Decisions.Local"));
			// Creating the directory lets a fresh instance import an empty local module;
			// ImportLocalModuleFromDirectory then creates the subfolders itself.
			if(!Directory.Exists(modulePath))
			{
				Directory.CreateDirectory(modulePath);
			}
			ImportLocalModuleFromDirectory();

			//update module's folder
			folder.GetExtensionData<TorveNor.ServiceLayer.Services.Modules.ModuleInstallation>().IsImported = true;
			folder.GetExtensionData<TorveNor.ServiceLayer.Services.Modules.ModuleInstallation>().IsInstalled = true;
			FolderService.Instance.Save(UserContextHolder.GetCurrent(), folder);
		}

        /// <summary>
        /// Each component gets a folder path under the components folder for its category, which
        /// CreateSubPath returns. A registration is saved only when none with the same name and
        /// class name exists in that folder, so repeated imports add nothing new.
        /// ExecutableActivity maps to ElementType.Activity; every other component type becomes
        /// Flow.
        /// </summary>
        private static void InstallComponent(SilverComponent[] comps)
        {
            foreach (var comp in comps)
            {
                log.LogDebug("registering comp ({2}) {0} in folder {1}", comp.Name, comp.Category, comp.Type);
				var folderId = FolderService.CreateSubPath(UserContextHolder.GetCurrent(), "COMPONENTS FOLDER", comp.Category, "TorveNor.ServiceLayer.Utilities.ComponentsFolder");

                if (ConfigurationStorageService.Instance.FindConfigurationInFolderByNameAndClassName(UserContextHolder.GetCurrent(), folderId, comp.Name, comp.ClassName) == null)
                {
                    ElementType elementType = comp.Type == ComponentType.ExecutableActivity ? ElementType.Activity : ElementType.Flow;
                    ElementRegistration ele = new ElementRegistration();
                    ele.EntityName = comp.Name;
                    ele.ClassName = comp.ClassName;
                    ele.EntityFolderID = folderId;
                    ele.ElementAttribute = new ElementType[]{elementType};
                    ConfigurationStorageService.Instance.Save(UserContextHolder.GetCurrent(), ele);
                }
            }
        }
        /// <summary>
        /// Looks only at top-level .dll files. For each file reported as needing installation, it
        /// marks the local module as having data, installs the assembly, registers its known types
        /// and stores the dll as a resource, in that order. Returns true if at least one file was
        /// installed.
        /// </summary>
        private static bool InstallServicesFromLocalModuleDirectory(string path)
        {
         	log.LogDebug("looking for non installed services dlls");
            bool hasInstall = false;
            string[] dllFiles = System.IO.Directory.GetFiles(path, "*.dll");
            foreach (var dllFile in dllFiles)
            {
                FileInfo f = new FileInfo(dllFile);
                if (TorveNor.Utilities.Service.ServiceInstaller.NeedsInstallation(typeof(ServiceLibrary), f, "Decisions.Local"))
                {
                    TorveNor.Utilities.Service.ServiceModuleInstallation.LocalModuleHasData = true;
                    log.LogDebug("installing service dll '{0}'", dllFile);
                    TorveNor.Utilities.Service.ServiceInstaller.InstallServiceAssembly(dllFile, "Decisions.Local");
                    TorveNor.Utilities.Service.ServiceInstaller.RegisterAssemblyKnownTypes(dllFile);
                    TorveNor.Utilities.Service.ServiceInstaller.InstallServiceDllResource(f, "Decisions.Local");
                    hasInstall = true;
                }
            }
            return hasInstall;
        }

		/// <summary>
		/// Every file in each dependency module's ServicesDlls folder, not only .dll files, is
		/// loaded into the process with Assembly.LoadFrom before this module's dlls are installed.
		/// A load failure is logged and the loop continues. Dependencies without that folder are
		/// skipped. The onlyIfNewer parameter is not read in this body.
		/// </summary>
		private static void InstallServicesFromDirectory(string path, string moduleName, bool onlyIfNewer)
		{
			log.LogDebug("loading dependencies of module {0} if any", moduleName);
			//load referenced modules
			var dependencies = ModulesHelper.GetModuleDependencies(moduleName);
			foreach (var dependency in dependencies)
			{
				string modulePath = Path.Combine(".\\Modules", dependency);
				string servicesDllPath = Path.Combine(modulePath, "ServicesDlls");
				if (Directory.Exists(servicesDllPath))
				{
					foreach (var depDlls in Directory.GetFiles(servicesDllPath))
					{
						try
						{
							Assembly.LoadFrom(depDlls);
						}
						catch (Exception err)
						{
							log.LogError(err, string.Format("Module {0}. Error loading service dll {1} from dependency module {2}.", moduleName, depDlls, dependency));
						}
					}
				}
			}

			log.LogDebug("looking for non installed services dlls");
			//get available dll resources
			var dllFiles = Directory.GetFiles(path, "*.dll");
			foreach (var dllFile in dllFiles)
			{
				log.LogDebug("installing service dll '{0}'", dllFile);
				TorveNor.Utilities.Service.ServiceInstaller.InstallServiceAssembly(dllFile, moduleName);
            }
        }

		/// <summary>
		/// Wraps a single install type in an array. The log line is the only extra step.
		/// </summary>
		private static FileInfo[] InstallResourceFromDirectory(string path, string moduleName, InstallType typeOfInstall, params string[] pattern)
		{
			log.LogDebug("looking for non installed " + typeOfInstall);
			return InstallResourceFromDirectory(path, moduleName, new InstallType[] { typeOfInstall }, pattern);
		}

		/// <summary>
		/// Local-module variant: each file is checked against each requested type with
		/// NeedsInstallation and the matching resource class, and is installed only when needed.
		/// Null or empty types return an empty array without touching the disk, and a null pattern
		/// lists all files. The result holds one entry per installation, so a file installed for
		/// two types appears twice. An unsupported type throws only when the directory contains a
		/// file.
		/// </summary>
		private static FileInfo[] InstallModuleResourcesDirectoryIfNewer(string path, InstallType[] typesOfInstall, string pattern)
		{
			if (typesOfInstall == null || typesOfInstall.Length == 0)
				return new FileInfo[0];

			if (!Directory.Exists(path))
				Directory.CreateDirectory(path);

			List<FileInfo> list = new List<FileInfo>();
			string[] resources = pattern == null ? Directory.GetFiles(path) : Directory.GetFiles(path, pattern);
			foreach (var file in resources)
			{
				var fileInfo = new FileInfo(file);
				foreach (var typeOfInstall in typesOfInstall)
				{
					log.LogDebug("installing {0} '{1}'", typeOfInstall, fileInfo);
					switch (typeOfInstall)
					{
						case InstallType.CliLibrary:
							if (TorveNor.Utilities.Service.ServiceInstaller.NeedsInstallation(typeof(CliLibrary), fileInfo, "Decisions.Local"))
							{
								TorveNor.Utilities.Service.ServiceModuleInstallation.LocalModuleHasData = true;
								TorveNor.Utilities.Service.ServiceInstaller.InstallCLIDll(fileInfo, "Decisions.Local");
								list.Add(fileInfo);
							}
							break;
						case InstallType.WebLibrary:
							if (TorveNor.Utilities.Service.ServiceInstaller.NeedsInstallation(typeof(WebLibrary), fileInfo, "Decisions.Local"))
							{
								TorveNor.Utilities.Service.ServiceModuleInstallation.LocalModuleHasData = true;
								TorveNor.Utilities.Service.ServiceInstaller.InstallWebDll(fileInfo, "Decisions.Local");
								list.Add(fileInfo);
							}
							break;
						case InstallType.WebPagesFile:
							if (TorveNor.Utilities.Service.ServiceInstaller.NeedsInstallation(typeof(WebPagesFile), fileInfo, "Decisions.Local"))
							{
								TorveNor.Utilities.Service.ServiceModuleInstallation.LocalModuleHasData = true;
								TorveNor.Utilities.Service.ServiceInstaller.InstallWebPage(fileInfo, "Decisions.Local");
								list.Add(fileInfo);
							}
							break;
						case InstallType.SilverLightLibrary:
							if (TorveNor.Utilities.Service.ServiceInstaller.NeedsInstallation(typeof(SilverLightLibrary), fileInfo, "Decisions.Local"))
							{
								TorveNor.Utilities.Service.ServiceModuleInstallation.LocalModuleHasData = true;
								TorveNor.Utilities.Service.ServiceInstaller.InstallSilverlightDll(fileInfo, "Decisions.Local");
								list.Add(fileInfo);
							}
							break;
						case InstallType.AgentLibrary:
							if (TorveNor.Utilities.Service.ServiceInstaller.NeedsInstallation(typeof(AgentLibrary), fileInfo, "Decisions.Local"))
							{
								TorveNor.Utilities.Service.ServiceModuleInstallation.LocalModuleHasData = true;
								TorveNor.Utilities.Service.ServiceInstaller.InstallAgentDll(fileInfo, "Decisions.Local");
								list.Add(fileInfo);
							}
							break;
						default:
							throw (new NotSupportedException(String.Format("this method doesn't support this type of resource. '{0}'", typeOfInstall)));
					}
				}
			}

			return list.ToArray();
		}
		/// <summary>
		/// Installs every matching file for every requested type, with no newer-than check.
		/// Patterns are applied in order, and lowercased paths are kept in a set so that a file
		/// matched by several patterns is listed and installed once. Null or empty types return an
		/// empty array, and so does an empty patterns array. A null pattern lists all top-level
		/// files. Each file is added to the result before its installs run.
		/// </summary>
		private static FileInfo[] InstallResourceFromDirectory(string path, string moduleName, InstallType[] typesOfInstall, params string[] patterns)
		{
            if (typesOfInstall == null || typesOfInstall.Length == 0)
                return new FileInfo[0];

			if (!Directory.Exists(path))
				Directory.CreateDirectory(path);

			List<FileInfo> list = new List<FileInfo>();
			var set = new HashSet<string>{};
			foreach(var pattern in patterns)
			{
				var resources = pattern == null ? Directory.GetFiles(path) : Directory.GetFiles(path, pattern, System.IO.SearchOption.TopDirectoryOnly);
				foreach (var file in resources)
				{
					if(set.Contains(file.ToLower()))
						continue;
					
					var fileInfo = new FileInfo(file);
					list.Add(fileInfo);
					set.Add(file.ToLower());
				
					foreach (var typeOfInstall in typesOfInstall)
					{
						log.LogDebug("installing {0} '{1}'", typeOfInstall, fileInfo);

						switch (typeOfInstall)
						{
							case InstallType.CliLibrary:
								TorveNor.Utilities.Service.ServiceInstaller.InstallCLIDll(fileInfo, moduleName);
								break;
							case InstallType.WebLibrary:
								TorveNor.Utilities.Service.ServiceInstaller.InstallWebDll(fileInfo, moduleName);
								break;
							case InstallType.WebPagesFile:
								TorveNor.Utilities.Service.ServiceInstaller.InstallWebPage(fileInfo, moduleName);
								break;
							case InstallType.SilverLightLibrary:
								TorveNor.Utilities.Service.ServiceInstaller.InstallSilverlightDll(fileInfo, moduleName);
								break;
							case InstallType.AgentLibrary:
								TorveNor.Utilities.Service.ServiceInstaller.InstallAgentDll(fileInfo, moduleName);
								break;
							default:
								throw (new NotSupportedException(String.Format("this method doesn't support this type of resource. '{0}'", typeOfInstall)));
						}
					}
				}
			}
			return list.ToArray();
		}
		/// <summary>
		/// Runs CreateModule.exe with the .\Modules directory as its working directory, so the
		/// build file and the output folder resolve relative to .\Modules. The output resolves to
		/// the same ServiceClientDlls folder that is created here first. The method waits for the
		/// tool to exit, checking every 100 ms, and throws when it cannot start or exits with a
		/// non-zero code.
		/// </summary>
		private static void BuildLocalModuleClients()
		{
			string localModulePath = Path.Combine(".\\Modules", "Decisions.Local");
			string servicesClientsDlls = Path.Combine(localModulePath, "ServiceClientDlls");
			if (!Directory.Exists(servicesClientsDlls))
				Directory.CreateDirectory(servicesClientsDlls);
			StringBuilder sb = new StringBuilder();
			// The build file name is the module name followed by .BuildClients.xml. The output
			// path omits the Modules prefix because the tool runs inside that directory.
			sb.AppendFormat("-buildclients {0} -buildfile {1} -output {2}", "Decisions.Local", "Decisions.Local.BuildClients.xml", Path.Combine("Decisions.Local", "ServiceClientDlls"));

            Log serverLog = new TorveNor.Log("Server");
            serverLog.LogDebug("generating module '{0}' clients using CreateModule.exe tool", "Decisions.Local");

            Process p = Process.Start(new ProcessStartInfo("CreateModule.exe", sb.ToString()) { WorkingDirectory = new DirectoryInfo(".\\Modules").FullName, CreateNoWindow = true, UseShellExecute = false });
			if (p == null)
				throw new Exception(string.Format("could not execute tool '{0}'", "CreateModule.exe"));
			while (!p.HasExited)
			{
				Thread.Sleep(100);
			}
			if (p.ExitCode != 0)
				throw new Exception(string.Format("error generating clients assemblies for module '{0}'", "Decisions.Local"));
		}

		/// <summary>
		/// Returns at once; the saving runs on a thread-pool task. The worker catches and logs
		/// errors from the saving loop, so the caller receives no result or failure.
		/// </summary>
		public static void UpdateDependencies()
		{
            Task.Factory.StartNew(() => UpdateDependenciesWorker(true));
		}

        /// <summary>
        /// When called asynchronously it first waits 100 ms. A system user context is registered
        /// for the running thread and always unregistered in the finally block. Each
        /// PostProcessList entry pairs an imported object with the file and module it came from.
        /// Entries with no info or no primary key are skipped, and the rest are saved as
        /// ImportObject module resources. One exception ends the whole loop after being logged.
        /// </summary>
        public static void UpdateDependenciesWorker(bool async)
        {
            if (async) Thread.Sleep(100);

            var userContext = new SystemUserContext();
            UserContextHolder.Register(userContext);
            try
            {
                try
                {
                    foreach (var pair in ResourcesDirectoriesHelper.PostProcessList)
                    {
                        var info = pair.Value;
                        if (info == null)
                            continue;
                        // This call is used only to skip objects with no key; the value saved
                        // comes from the second call with true.
                        var id = ORMPrimaryKeyFieldAttribute.GetKeyOnObject(pair.Key, false);
                        if (id == null)
                            continue;
                        // Entity name and short name are filled only for AbstractEntity objects;
                        // other objects are saved with nulls there. The type is recorded by its
                        // full name.
                        ModuleResource.SaveResource(ResourceType.ImportObject, new FileInfo(info.FileName), info.ModuleName, ORMPrimaryKeyFieldAttribute.GetKeyOnObject(pair.Key, true), pair.Key.GetType().FullName, pair.Key is AbstractEntity ? (pair.Key as AbstractEntity).EntityName : null, pair.Key is AbstractEntity ? (pair.Key as AbstractEntity).GetEntityShortName() : null);
                    }
                }
                catch (Exception err)
                {
                    log.LogError(err);
                }
            }
            finally
            {
                UserContextHolder.UnRegister(userContext);
            }

        }

        /// <summary>
        /// Removes the specified module,
        /// files, folders, the works
        /// </summary>
        /// <param name="moduleName"></param>
        internal static void CleanupModule(string moduleName)
        {
            try
            {
                var folder = ModuleInstallationService.GetModuleFolder(moduleName);
                if (folder != null)
                {
                    log.LogDebug(string.Format("Uninstalling {0} module", moduleName));
                    ModuleService.UnInstallModule(UserContextHolder.GetCurrent(), folder.FolderID);
                    FolderService.Instance.DeleteFolder(UserContextHolder.GetCurrent(), folder.FolderID, false);
                }

                FileInfo moduleZip = new FileInfo(Path.Combine(".\\Modules", moduleName + ".zip"));
                if (moduleZip.Exists)
                {
                    log.LogDebug(string.Format("Removing {0} module zip file", moduleName));
                    moduleZip.Delete();
                }

                string moduleDir = Path.Combine(".\\Modules", moduleName);
                if (Directory.Exists(moduleDir))
                {
                    log.LogDebug(string.Format("Removing {0} module directory", moduleName));
                    Directory.Delete(moduleDir, true);
                }
            }
            catch (Exception e)
            {
                log.LogError(typeof(ModuleImporter), e, "Error while cleaning up the module: " + moduleName);
                return;
            }
        }

        /// <summary>
        /// Created by the static field initializer before the class is first used, so every method,
        /// including the early argument checks, can log through it.
        /// </summary>
        private static Log log = new TorveNor.Log("Utilities");
    }
}
