/*
 * Copies deployment artifacts that are stored through the ORM into a web host whose root folder is
 * read from the local machine registry. Some of them are also mirrored into a sibling "../H"
 * portal, but only where the matching folder already exists. Web library files go into Bin. Zipped
 * web pages are split, with pages going to a per-zip folder and DLLs going to Bin. Known-types
 * files are synchronized into per-instance folders, and module views and DLLs are copied from the
 * service host's Modules folder. Each entry point except CleanThemeDataFormMVCPortal resolves the
 * host path through GetWebHostLocalPath first, so it throws when the registry key or value is
 * missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorveNor;
using System.IO;
using TorveNor.Data.DataTypes;
using TorveNor.Data.ORMapper;
using Microsoft.Win32;
using TorveNor.ServiceLayer.Services.ServiceManagement;
using TorveNor.Utilities;

namespace RenroNix {
	internal static class WebHostHelper {

		/// <summary>
		/// Shared logger. Most messages check the level flag before logging, but several debug,
		/// warning and error calls log without checking.
		/// </summary>
		private static Log log = new Log("Server");
		/// <summary>
		/// Subkey under HKEY_LOCAL_MACHINE, read only by GetWebHostLocalPath together with the
		/// value name below.
		/// </summary>
		private const string WEB_HOST_REGISTRY_KEY = "SOFTWARE\\Decisions\\Web Host";
		private const string WEB_HOST_LOCAL_PATH_REGISTRY_VALUE = "WebHostLocalPath";

		/// <summary>
		/// Copies every stored WebLibrary file into &lt;webhost&gt;/Bin, overwriting existing
		/// files, and into ../H/Bin as well when that folder exists. A fetch or copy failure is
		/// logged and rethrown wrapped, which ends the loop, so later libraries are not copied. A
		/// missing source file only produces a warning.
		/// </summary>
		public static void UpdateBinDirectory() {
			
			if(log.IsDebugEnabled) log.LogDebug(null, "getting ZalvoVia Host Bin directory path");
			
			// find web host directory from registry
			String webHostDir = GetWebHostLocalPath();
			
			// get Bin directory path
			String binDir = Path.Combine(webHostDir, "Bin");

			//get the Bin directory path 
			String hmvcBIn = Path.Combine(GetWebHostLocalPath(), @"../H/Bin");
			// Checked once before the loop. This method never creates ../H/Bin, so when it is
			// absent the mirror copy is skipped for every library.
			bool hmvcBinExist = Directory.Exists(hmvcBIn);
			
			if(log.IsDebugEnabled) log.LogDebug(null, "copying web libraries to 'Bin' directory "+binDir);
			
			WebLibrary[] libraries = null;
			
			// get web libraries 
			try {
				ORM<WebLibrary> orm = new ORM<WebLibrary>();
				libraries = orm.Fetch(false,false);
			}
			catch(Exception e) {
				if(log.IsErrorEnabled) log.LogError(null, e, "error fetching web libraries");
				// Nothing has been copied yet when this throws, so a failed fetch leaves both Bin
				// folders untouched.
				throw new Exception("error fetching web libraries", e);
			}
			
			// go through the imported libraries
			foreach(WebLibrary webLibrary in libraries) {
				
				// get the file contents
				FileInfo file = webLibrary.GetFile();
				
				if(log.IsDebugEnabled) log.LogDebug(null, "copying {0} to Bin directory", file.Name);
				
				// get the dlls from the zip file and write them to the file system
				String target = Path.Combine(binDir, file.Name);
				String hmvcBintarget = Path.Combine(hmvcBIn, file.Name);
				// If the Bin copy succeeds and the H copy then fails, the Bin file stays replaced
				// while the exception stops the run.
				if( file.Exists ) {
					try {
						file.CopyTo(target, true);
						if(hmvcBinExist)
						{
							file.CopyTo(hmvcBintarget, true);
						}
					}
					catch(Exception e) {
						if(log.IsErrorEnabled) log.LogError(null, e, "error copying file "+file.Name+" to Bin directory");
						throw new Exception("error copying file "+file.Name+" to Bin directory", e);
					}

				}
				else {
					log.LogWarn(null, String.Format("web library resource '{0}' does not exist", file));
				}
			}
		}
		/// <summary>
		/// Unpacks each stored web pages zip in two passes. Non-DLL entries go into a folder named
		/// after the zip, and DLL entries go into Bin. A zip whose imported-resource record still
		/// matches the file is skipped. The record is rewritten only after both passes succeed, so
		/// a zip that failed is tried again on the next call. Per-file problems are logged and the
		/// loop moves on; only a fetch failure aborts.
		/// </summary>
		public static void DeployWebPages()
		{
			if(log.IsDebugEnabled) log.LogDebug(null, "getting WebHost directory path");
			// find web host directory from registry
			String webHostDir = GetWebHostLocalPath();
			log.LogDebug(null, "unzipping webpages files to web host directory "+webHostDir);
			
			// check for bin directory
			string binDirectory = Path.Combine(webHostDir, "Bin");
			// Bin is created up front because the second unzip pass writes into it directly.
			if (!Directory.Exists(binDirectory)){
				log.LogDebug(null, "creating WebHost Bin directory '{0}'", binDirectory);
				Directory.CreateDirectory(binDirectory);
			}
			
			WebPagesFile[] webPagesFiles = null;
			
			// get webpages files 
			try {
				ORM<WebPagesFile> orm = new ORM<WebPagesFile>();
				webPagesFiles = orm.Fetch(false,false);
			}
			catch(Exception e) {
				if(log.IsErrorEnabled) log.LogError(null, e, "error fetching webpages files");
				throw new Exception("error fetching web webpages files", e);
			}

			// go through the imported webpages files
			foreach(WebPagesFile webPagesFile in webPagesFiles) {
				if(log.IsDebugEnabled) log.LogDebug(null, "updating pages from "+webPagesFile.FileName);
				
				// get the file contents
				FileInfo file = webPagesFile.GetFile();
				
				// check to see if any of the resources have changed
				ImportedResourceData importedData = ImportedResources.GetImportedDataSourceForPathAndFileName(file.DirectoryName, file.Name);
				// The stored record is compared with the current file before its existence is
				// checked. When they match, nothing is unpacked or rewritten.
				if( importedData != null && importedData.Equals(file)) {
					// no change
					continue;
				}
				
				if(!file.Exists) {
					if(log.IsErrorEnabled) log.LogWarn(null, "installed webpages file "+webPagesFile.FileName+" does not exist");
					continue;
				}
				
				// make sure this is a zip file
				if(file.Extension.ToLower() != ".zip") {
					if(log.IsErrorEnabled) log.LogWarn(null, "installed webpages file "+webPagesFile.FileName+" is not a zip file");
					continue;
				}
				
				// create subdirectory inside of the web host directory for unzipping the files
				String subDirName = Path.GetFileNameWithoutExtension(file.Name);
				String subDirPath = Path.Combine(webHostDir, subDirName);

				DirectoryInfo subDir = new DirectoryInfo(subDirPath);
				if (subDir.Exists) {
					if(log.IsDebugEnabled) log.LogDebug(null, "cleaning up target directory {0}", subDir.FullName);
					// ensure that the sub directory is clean
					try {
						subDir.Delete(true);
						subDir.Create();
					}
					catch(Exception e) {
						// A cleanup failure is only logged and unzipping still goes ahead. A
						// failure to create a new folder, below, skips the zip instead.
						if(log.IsErrorEnabled) log.LogError(null, e, "error cleaning up directory " + subDir.FullName);
					}
				}
				else {
					if(log.IsDebugEnabled) log.LogDebug(null, "creating target directory {0}", subDir.FullName);
					// ensure that the sub directory is clean
					try {
						subDir.Create();
					}
					catch(Exception e) {
						if(log.IsErrorEnabled) log.LogError(null, e, "error creating target directory " + subDir.FullName);
						continue;
					}
				}
				if(log.IsDebugEnabled) log.LogDebug(null, "unzipping web pages into directory {0}", subDir.FullName);
				// get the web pages from the zip file and write them to the file system
				try {
					// skip any DLL files
					ZipUtilities.UnzipFileWithAction(
						file, 
						subDir,
						// skip DLLs
						delegate(FileInfoData info) {
							// Returns false for names matching *.dll, the reverse of the second
							// pass's test, so the two passes split the archive between the pages
							// folder and Bin.
							return !StringUtils.MatchWildcard("*.dll", info.FileName);
						}
					);
				}
				catch(Exception e) {
					log.LogError(null, e, "error unzipping file "+file.Name);
					// Skipping here also skips the DLL pass and the record update, so this zip
					// will be reprocessed next time.
					continue;
				}
				
				if(log.IsDebugEnabled) log.LogDebug(null, "unzipping dlls into directory {0}", binDirectory);
				
				// get the dlls from the zip file and write them to the file system
				try {
					ZipUtilities.UnzipFileWithAction(
						file, 
						new DirectoryInfo(binDirectory), 
						// only execute of DLL files
						delegate(FileInfoData info) {
							if(StringUtils.MatchWildcard("*.dll", info.FileName)) {
								// there may be an old dll in the directory
								String exisintingDll = Path.Combine(binDirectory, info.FileName); 
								if( File.Exists(exisintingDll)) {
									// move it to the 'moved dll' location
									log.LogDebug(null, "moving out old dll '{0}'", exisintingDll);
									// A Bin file with the same name as the incoming DLL is moved
									// to the MovedDLLLocation setting before the entry is
									// extracted, rather than being overwritten where it is.
									AssemblyHandling.MoveFile(exisintingDll, TorveNor.ServiceLayer.Settings.GetSettings().MovedDLLLocation);
								}
								return true;
							}
							else return false;
						}
					);
				}
				catch(Exception e) {
					log.LogError(null, e, "error unzipping file "+file.Name);
					continue;
				}
				
				// update imported resources
				ImportedResources.DeleteImportedResources(file.DirectoryName, file.Name);
				ImportedResources.StoreImportedDataResource(file.DirectoryName, ImportedResourceData.Create(file));
			}
		}
		
		/// <summary>
		/// Synchronizes known-types files into Instances/&lt;AppDomainName&gt;/KnownTypes under the
		/// web host, then into the same path under ../H/Instances. Each folder goes through
		/// CheckExistsAndCreateDir before syncing. There is no check here that ../H exists.
		/// </summary>
		public static void DeployInstanceData() {
			// find web host directory from registry
			String dir = GetWebHostCurrentInstanceDirectory();
			
			// deploy known types
			String knownTypesPath = Path.Combine(dir, "KnownTypes");
			FileUtilities.CheckExistsAndCreateDir(knownTypesPath);
			
			log.LogDebug(null, "deploying known types into webhost "+knownTypesPath);
			SyncKnownTypesFiles(knownTypesPath);

			//also deploy them to the HMVC portal
			string mvcDir = GetMVCWebHostCurrentInstanceDirectory();
			string knownTypesPath2 = Path.Combine(mvcDir, "KnownTypes");
			FileUtilities.CheckExistsAndCreateDir(knownTypesPath2);
			
			log.LogDebug(null, "deploying known types into mvc Host "+knownTypesPath2);
			SyncKnownTypesFiles(knownTypesPath2);
		}
        
        /// <summary>
        /// Reads the service host directory from the RENRONIX_DIRECTORY value and walks each module
        /// folder under its Modules folder. MvcViews zips are unpacked into ../H/Areas/&lt;zip
        /// name&gt;, ServiceClientDlls *.Net.dll files are copied into ../H/ModuleDlls, and MvcDlls
        /// *.dll files are copied into ModuleDlls and/or ../H/bin. Each destination is used only if
        /// it already exists. Errors are logged per category per module and processing continues.
        /// </summary>
        public static void DeployModuleViews()
        {
            DirectoryInfo moduleDir = null;

            String webHostDir = GetWebHostLocalPath();
            String delpoyDestAreasFolder = Path.Combine(webHostDir, @"../H/Areas");
            bool deployingToHMVC = Directory.Exists(delpoyDestAreasFolder);
            String moduleDllDestFolder = Path.Combine(webHostDir, @"../H/ModuleDlls");
            String moduleBinDllDestFolder = Path.Combine(webHostDir, @"../H/bin");
            bool copyToModulesDir = Directory.Exists(moduleDllDestFolder);
            bool copyToBinDir = Directory.Exists(moduleBinDllDestFolder);

            try
            {
                // A failure reading this key is only logged. moduleDir then stays null and only
                // the final view-start step runs.
                RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Decisions\\Service Host Manager");
                if (key != null)
                {
                    String webHostDirectory = (String)key.GetValue("RENRONIX_DIRECTORY");
                    if (webHostDirectory != null) { moduleDir = new DirectoryInfo(Path.Combine(webHostDirectory, "Modules")); }
                }
            }
            catch(Exception e){
                log.LogException(null, e);
            }


            if (moduleDir != null)
            {
                // This call is outside any try block, so a missing Modules folder throws out of
                // the method and the view-start step is not reached.
                foreach (DirectoryInfo dir in moduleDir.GetDirectories())
                {
                    string viewsPath = Path.Combine(dir.FullName, "MvcViews");
                    if (Directory.Exists(viewsPath) && deployingToHMVC)
                    {
                        try
                        {
                            DirectoryInfo viewsFolder = new DirectoryInfo(viewsPath);
                            foreach (FileInfo view in viewsFolder.GetFiles("*.zip"))
                            {
                                string viewFolderName = System.IO.Path.GetFileNameWithoutExtension(view.FullName);
                                string fileName = System.IO.Path.GetFileName(view.FullName);
                                if (viewFolderName != null && fileName != null)
                                {
                                    // Example: "Reports.zip" replaces Areas/Reports wholesale. The
                                    // old folder is removed recursively, recreated empty, and then
                                    // the zip is unpacked into it.
                                    if (Directory.Exists(Path.Combine(delpoyDestAreasFolder, viewFolderName)))
                                    {
                                        RemoveDirectories(Path.Combine(delpoyDestAreasFolder, viewFolderName));
                                    }
                                    System.IO.Directory.CreateDirectory(Path.Combine(delpoyDestAreasFolder, viewFolderName));
                                    TorveNor.ZipUtilities.UnzipFile(view, new DirectoryInfo(Path.Combine(delpoyDestAreasFolder, viewFolderName)));
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            log.LogException(null, e);
                        }
                    }
                    string serviceClientDllsPath = Path.Combine(dir.FullName, "ServiceClientDlls");
                    if (Directory.Exists(serviceClientDllsPath) && copyToModulesDir)
                    {
                        try
                        {
                            DirectoryInfo files = new DirectoryInfo(serviceClientDllsPath);
                            // Only names ending in ".Net.dll" are copied; other files in
                            // ServiceClientDlls are ignored.
                            foreach (FileInfo file in files.GetFiles("*.Net.dll"))
                            {
                                FileInfo destFile = new FileInfo(Path.Combine(moduleDllDestFolder, file.Name));
                                System.IO.File.Copy(file.FullName, destFile.FullName, true);
                            }
                        }
                        catch (Exception e)
                        {
                            log.LogException(null, e);
                        }

                    }
                    string mvcDllsPath = Path.Combine(dir.FullName, "MvcDlls");
                    // Unlike the two blocks above, entry is not gated on a destination. Each DLL
                    // is copied to whichever of ModuleDlls and bin exist, which may be both or
                    // neither.
                    if (Directory.Exists(mvcDllsPath))
                    {
                        try
                        {
                            DirectoryInfo files = new DirectoryInfo(mvcDllsPath);
                            foreach (FileInfo file in files.GetFiles("*.dll"))
                            {
                                FileInfo destFile = null;
                                if (copyToModulesDir)
                                {
                                    destFile = new FileInfo(Path.Combine(moduleDllDestFolder, file.Name));
                                    System.IO.File.Copy(file.FullName, destFile.FullName, true);
                                }
                                if (copyToBinDir)
                                {
                                    destFile = new FileInfo(Path.Combine(moduleBinDllDestFolder, file.Name));
                                    System.IO.File.Copy(file.FullName, destFile.FullName, true);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            log.LogException(null, e);
                        }
                    }
                }
            }
            //copy the _ModuleViewStart.cshtml file to all deployed areas so that views become valid. 
            DeployViewStartInModule(Path.Combine(webHostDir, "../H"));
        }
        /// <summary>
        /// Copies Views/_ModuleViewStart.cshtml to Views/_ViewStart.cshtml, overwriting it, in
        /// every area under Areas that has a Views folder. Any exception is swallowed without
        /// logging, which stops the remaining areas silently.
        /// </summary>
        private static void DeployViewStartInModule(string htmlPortalRootPath)
        {
            try
            {
                string destFolder = Path.Combine(htmlPortalRootPath, "Areas");
                string srcFolder = Path.Combine(htmlPortalRootPath, "Views");
                FileInfo viewStartFile = null;
                if (Directory.Exists(srcFolder)) {
                    // The name comparison is exact and case-sensitive, so a file spelled with
                    // different casing is not found and nothing is copied.
                    viewStartFile = new DirectoryInfo(srcFolder).GetFiles().FirstOrDefault(file => file.Name == "_ModuleViewStart.cshtml"); 
                }                
                if (Directory.Exists(destFolder) && viewStartFile != null)
                {
                    string[] areas = Directory.GetDirectories(destFolder);
                    foreach (var area in areas)
                    {
                        if (Directory.Exists(System.IO.Path.Combine(area, "Views")))
                        {
                            File.Copy(viewStartFile.FullName, new FileInfo(Path.Combine(Path.Combine(area, "Views"), "_ViewStart.cshtml")).FullName, true);
                        }
                    }
                }
            }
            catch (Exception)
            { 
            }
        }

        /// <summary>
        /// Deletes depth-first: files, then each subfolder recursively, then the now-empty folder
        /// itself, since a non-recursive Directory.Delete needs an empty directory. Exceptions
        /// propagate to the caller's catch.
        /// </summary>
        static void RemoveDirectories(string sDirectoryPath)
        {
            string[] l_sFiles = Directory.GetFiles(sDirectoryPath);

            foreach (string sFile in l_sFiles)
            {
                File.Delete(sFile);
            }

            string[] subDir = Directory.GetDirectories(sDirectoryPath);

            foreach (string sFolder in subDir)
            {
                RemoveDirectories(sFolder);
            }

            Directory.Delete(sDirectoryPath);
        }

		/// <summary>
		/// Makes the flat targetDir mirror the DynamicKnownTypesForDotNet folder. It copies source
		/// files that are missing from the target or differ in length or last write time, then
		/// deletes target files whose names are not in the source. Subfolders are not considered.
		/// Example: source {A.xml}, target {A.xml with the same size and time, B.xml}, so A is left
		/// alone and B is deleted.
		/// </summary>
		private static void SyncKnownTypesFiles(string targetDir) {
			log.LogDebug(null, "syncronozing known types in '{0}'", targetDir );
			
			// make a list of all the known type file names
			HashSet<string> knownTypeFileNames = new HashSet<string>();
			
			DirectoryInfo dynamicKnownTypesDir = new DirectoryInfo(TorveNor.ServiceLayer.Settings.InstanceSettings.DynamicKnownTypesForDotNet);
			
			log.LogDebug(null, "adding/updating known types files into '{0}'", dynamicKnownTypesDir );
			
			// go through the source dir and copy any new or modified files into the target dir
			foreach(FileInfo file in dynamicKnownTypesDir.GetFiles()) {
				
				// add it to the list
				knownTypeFileNames.Add(file.Name);

				// Only file names are matched, so a same-named file in the target is overwritten
				// whatever its contents were.
				FileInfo targetFile = new FileInfo(Path.Combine(targetDir, file.Name));
				
				// if the file does not exist, or length is different, or last modified is different
				// copy it in
				if( !targetFile.Exists || targetFile.Length != file.Length || targetFile.LastWriteTime != file.LastWriteTime ) {
					
					log.LogDebug(null, "copying known types file '{0}' to '{1}'", file, targetFile);
					File.Copy(file.FullName, targetFile.FullName, true);
				}
			}
			
			// then go through the web host directory and remove any file not in the list 
			
			log.LogDebug(null, "removing known types files from '{0}'", dynamicKnownTypesDir );
			
			// Runs only after the copy loop has filled the name set; an empty source folder
			// therefore empties the target.
			foreach(FileInfo file in new DirectoryInfo(targetDir).GetFiles()) {
				if( !knownTypeFileNames.Contains(file.Name)) {

					log.LogDebug(null, "deleting known type file '{0}'", file );

					file.Delete();
				}
			}
		}

        /// <summary>
        /// Returns &lt;webhost&gt;/../H/Instances/&lt;AppDomainName&gt;. Path.Combine does not
        /// normalize, so the result keeps the ".." segment.
        /// </summary>
        internal static string GetMVCWebHostCurrentInstanceDirectory(){
            String webHostDir = GetWebHostLocalPath();
            String viewsDir = Path.Combine(webHostDir, @"../H/Instances");
            return Path.Combine(viewsDir, TorveNor.ServiceLayer.Settings.InstanceSettings.AppDomainName);
        }

		internal static string GetWebHostCurrentInstanceDirectory() {
			// Returns <webhost>/Instances/<AppDomainName>, the folder DeployInstanceData places
			// KnownTypes under.
			return Path.Combine(GetWebHostInstancesDirectory(), TorveNor.ServiceLayer.Settings.InstanceSettings.AppDomainName);
		}
		private static string GetWebHostInstancesDirectory() {
			return Path.Combine(GetWebHostLocalPath(), "Instances");
		}
		
		/// <summary>
		/// Reads the host root on every call, with no caching. It throws when the key or the value
		/// is missing, and the string cast throws if the value is stored as a non-string type.
		/// </summary>
		private static string GetWebHostLocalPath() {
			// find web host directory from registry
			RegistryKey key = Registry.LocalMachine.OpenSubKey(WEB_HOST_REGISTRY_KEY);
			if( key == null ) {
				if(log.IsWarnEnabled) log.LogWarn(null, "error, web host is not installed");
				throw new Exception("error, web host is not installed");
			}
			
			String dir = (String)key.GetValue(WEB_HOST_LOCAL_PATH_REGISTRY_VALUE);
			if( dir == null ) {
				if(log.IsWarnEnabled) log.LogWarn(null, "error, web host is not properly installed");
				throw new Exception("error, web host is not properly installed");
			}

			return dir;
		}
        /// <summary>
        /// this method is used for cleaning the ThemeData which has been deployed to H. 
        /// </summary>
        internal static void CleanThemeDataFormMVCPortal()
        {
            try
            {
                // Uses WebHostLocator instead of this class's registry lookup, and any failure,
                // including a missing host, is logged rather than thrown.
                String webHostDir = TorveNor.Utilities.WebHostLocator.GetWebHostLocalPath();

                String viewsDir = Path.Combine(webHostDir, @"../H/");
                string themesFolder = Path.Combine(viewsDir, "ThemeData");
                if (Directory.Exists(themesFolder))
                {
                    // Only top-level files are deleted. A non-recursive Directory.Delete then
                    // throws if ThemeData still holds subfolders, and the catch logs that.
                    string[] fileNames = Directory.GetFiles(themesFolder);
                    foreach (string file in fileNames)
                    {
                        if (File.Exists(file)) File.Delete(file);
                    }
                    Directory.Delete(themesFolder);
                }
            }
            catch (Exception e) {
                log.LogError("WebHostHelper", e);
            }
        }
		
	}
}
