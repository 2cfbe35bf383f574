/*
 * Creates the server's library and install directories from settings and installs module
 * resources: object files, SQL scripts and CLI scripts. ImportObjects either imports a file's
 * entities at once or, when caching, reads them into a static pending list and records where each
 * came from in PostProcessList. ProcessImportedObjects then imports that list in a fixed group
 * order and queues the importable entities. RunImportComplete later calls their completion hooks,
 * so cached imports need that order of calls and share the static lists between them. SortFiles
 * orders script files by a Dependencies.xml graph before InstallSQLScripts and
 * InstallScriptsFromDirectory run them.
 */
using TorveNor;
using TorveNor.Data.DataTypes;
using TorveNor.Data.ORMapper;
using TorveNor.Design.DataStructure;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services;
using TorveNor.ServiceLayer.Services.DataStore;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities.ImportExport;
using TorveNor.ServiceLayer.Services.ImportExport;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using TorveNor.Utilities.Data;

namespace RenroNix
{
    /// <summary>
    /// All state lives in static fields, so every caller in the process shares the pending import
    /// lists.
    /// </summary>
    public static class ResourcesDirectoriesHelper
    {
        /// <summary>
        /// Most debug and error calls check IsDebugEnabled or IsErrorEnabled first, which skips
        /// building the message when that level is off.
        /// </summary>
        private static TorveNor.Log log = new TorveNor.Log("Server");
        /// <summary>
        /// Looked up inside each script directory; when the file exists, SortFiles uses it to
        /// decide the run order of that directory's scripts.
        /// </summary>
        public const string DEPENDENCIES_FILE_NAME = "Dependencies.xml";

        #region Imported Resources

        /// <summary>
        /// Checks seven locations from Settings in turn and creates any that is missing;
        /// Directory.CreateDirectory also creates missing parent folders. The first failure stops
        /// the sequence, so later directories are not attempted.
        /// </summary>
        public static void InitializeLibDirectories()
        {
            try
            {
                // Settings.GetSettings() is read anew for every check and create rather than being
                // held in a local.
                if (!Directory.Exists(Settings.GetSettings().ServiceDLLLocation))
                {
                    if (log.IsDebugEnabled) log.LogDebug("Creating Services Assemblies directory");
                    Directory.CreateDirectory(Settings.GetSettings().ServiceDLLLocation);
                }
                if (!Directory.Exists(Settings.GetSettings().ServiceClientDLLLocation))
                {
                    if (log.IsDebugEnabled) log.LogDebug("Creating Services Clients Assemblies directory");
                    Directory.CreateDirectory(Settings.GetSettings().ServiceClientDLLLocation);
                }
                if (!Directory.Exists(Settings.GetSettings().WinLibsLocation))
                {
                    if (log.IsDebugEnabled) log.LogDebug("Creating Windows Assemblies directory");
                    Directory.CreateDirectory(Settings.GetSettings().WinLibsLocation);
                }
                if (!Directory.Exists(Settings.GetSettings().WebPagesLocation))
                {
                    if (log.IsDebugEnabled) log.LogDebug("Creating Web Pages directory");
                    Directory.CreateDirectory(Settings.GetSettings().WebPagesLocation);
                }
                if (!Directory.Exists(Settings.GetSettings().SLLibsLocation))
                {
                    if (log.IsDebugEnabled) log.LogDebug("Creating SL Libraries directory");
                    Directory.CreateDirectory(Settings.GetSettings().SLLibsLocation);
                }
                if (!Directory.Exists(Settings.GetSettings().WebLibsLocation))
                {
                    if (log.IsDebugEnabled) log.LogDebug("Creating Web Host directory");
                    Directory.CreateDirectory(Settings.GetSettings().WebLibsLocation);
                }
                if (!Directory.Exists(Settings.GetSettings().CliLibsLocation))
                {
                    if (log.IsDebugEnabled) log.LogDebug("Creating CLI Assemblies directory");
                    Directory.CreateDirectory(Settings.GetSettings().CliLibsLocation);
                }
            }
            catch (Exception ex)
            {
                if (log.IsErrorEnabled) log.LogError(ex, "Error initializing libs directories");
                // The original exception is kept as the inner exception, so callers see both the
                // generic message and the real cause.
                throw new Exception("Error initializing libs directories", ex);
            }
        }

        /// <summary>
        /// Same check-then-create pattern as InitializeLibDirectories, applied to six install
        /// locations, with the same stop-on-first-failure behaviour.
        /// </summary>
        public static void InitializeInstallDirectories()
        {
            try
            {
                if (!Directory.Exists(Settings.GetSettings().InstallServiceDLLLocation))
                {
                    if (log.IsDebugEnabled) log.LogDebug("Creating Install Services Assemblies directory");
                    Directory.CreateDirectory(Settings.GetSettings().InstallServiceDLLLocation);
                }
                if (!Directory.Exists(Settings.GetSettings().InstallWindowsDLLLocation))
                {
                    if (log.IsDebugEnabled) log.LogDebug("Creating Install Windows Assemblies directory");
                    Directory.CreateDirectory(Settings.GetSettings().InstallWindowsDLLLocation);
                }
                if (!Directory.Exists(Settings.GetSettings().InstallWebPagesLocation))
                {
                    if (log.IsDebugEnabled) log.LogDebug("Creating Install Web Pages directory");
                    Directory.CreateDirectory(Settings.GetSettings().InstallWebPagesLocation);
                }

                if (!Directory.Exists(Settings.GetSettings().InstallSilverLightLibsLocation))
                {
                    if (log.IsDebugEnabled) log.LogDebug("Creating Install SL Libraries directory");
                    Directory.CreateDirectory(Settings.GetSettings().InstallSilverLightLibsLocation);
                }
                if (!Directory.Exists(Settings.GetSettings().InstallWebHostFileLocation))
                {
                    if (log.IsDebugEnabled) log.LogDebug("Creating Install Web Host directory");
                    Directory.CreateDirectory(Settings.GetSettings().InstallWebHostFileLocation);
                }
                if (!Directory.Exists(Settings.GetSettings().InstallCliDLLLocation))
                {
                    if (log.IsDebugEnabled) log.LogDebug("Creating Install CLI Host directory");
                    Directory.CreateDirectory(Settings.GetSettings().InstallCliDLLLocation);
                }
            }
            catch (Exception ex)
            {
                if (log.IsErrorEnabled) log.LogError(ex, "Error initializing install directories");
                throw new Exception("Error initializing install directories", ex);
            }
        }

        /// <summary>
        /// Describes where one cached entity came from. For a file not ending in .decobj, InDatFile
        /// is true and ExpandedFileName points at the per-entity file written under the ".Expanded"
        /// directory. For a .decobj file, InDatFile is false and no expanded file is set.
        /// </summary>
        internal class ImportInfo
        {
            private string directoryName;
            private bool inDatFile;
            private string moduleName;
            private string fileName;
            private int fileSize;
            private string expandedFileName;
            public ImportInfo() { }
            public string ExpandedFileName { get => expandedFileName; set => expandedFileName = value; }
            public int FileSize { get => fileSize; set => fileSize = value; }
            public string DirectoryName { get => directoryName; set => directoryName = value; }
            public bool InDatFile { get => inDatFile; set => inDatFile = value; }
            public string ModuleName { get => moduleName; set => moduleName = value; }
            public string FileName { get => fileName; set => fileName = value; }
        }
        /// <summary>
        /// Keyed by entity instance, so a later entry for the same key replaces the earlier one.
        /// This class only adds entries, unlike the two lists below, which are swapped for new
        /// empty lists after use.
        /// </summary>
        internal static Dictionary<IORMEntity, ImportInfo> PostProcessList = new Dictionary<IORMEntity, ImportInfo>();
        /// <summary>
        /// Entities read through the cache that wait for ProcessImportedObjects; that method
        /// replaces this list with an empty one when it finishes.
        /// </summary>
        private static List<IORMEntity> ObjectsToImportList = new List<IORMEntity>();
        /// <summary>
        /// Filled by ProcessImportedObjects with IImportable entities, then consumed and reset by
        /// RunImportComplete.
        /// </summary>
        private static List<IORMEntity> ObjectsToCallImportCompletedOn = new List<IORMEntity>();
        /// <summary>
        /// Walks the files of objectsDir sorted by full path. A read error aborts the whole call,
        /// but an error while importing a file is only logged, and the loop continues with the next
        /// file. Without useCache, entities are imported immediately; with it, they are only
        /// collected for ProcessImportedObjects.
        /// </summary>
        public static void ImportObjects(string objectsDir, string moduleName, bool onlyIfNewer, bool useCache, bool structuralObjects) 
        {
            string[] files = Directory.GetFiles(objectsDir);
            Array.Sort(files);
            foreach (string file in files)
            {
                FileInfo aFile = new FileInfo(file);
                // Skips .xml and .decxml files in any letter case, e.g. "Items.XML", so only the
                // other files count as object files.
                if (aFile.Extension.ToLower() == ".xml" || aFile.Extension.ToLower() == ".decxml")
                    continue;
                if (onlyIfNewer)
                {
                    // With onlyIfNewer, ModuleResource decides from the file and module name
                    // whether this file still needs importing; up-to-date files are skipped
                    // without being read.
                    if (!ModuleResource.NeedsInstallation(ResourceType.ImportObject, aFile, moduleName))
                    {
                        log.LogDebug("object file '{0}' is up to date", aFile.Name);
                        continue;
                    }
                }
                if (log.IsDebugEnabled) log.LogDebug("found object to import : {0}", aFile.Name);
                byte[] data = null;
                try
                {
                    data = File.ReadAllBytes(aFile.FullName);
                }
                catch (Exception ex)
                {
                    if (log.IsErrorEnabled) log.LogError(ex, "error reading file content : " + aFile.FullName);
                    // A read failure ends the whole import run, unlike import failures below,
                    // which are only logged.
                    throw new Exception("error reading file content : " + aFile.FullName, ex);
                }
                try
                {
                    // import entities
                    log.LogDebug(String.Format("importing entities from '{0}'", aFile.FullName));
                    FileData fileData = new FileData(aFile.Name, data);
                    if (useCache)
                    {
                        // Chooses whether this pass takes the file. A .decobj file is taken only
                        // when its description's StructureImport equals structuralObjects; any
                        // other file is taken only on the non-structural pass. Example: with
                        // structuralObjects true, a file not ending in .decobj is skipped, so
                        // calling once with true and once with false takes each file once.
                        bool cache = false;
                        if (fileData.FileName.ToLower().EndsWith(".decobj"))
                        {
                            if (EntitySerializer.GetDescription(aFile.FullName).StructureImport == structuralObjects) cache = true;
                        }
                        else if (!structuralObjects) cache = true;
                        if (cache)
                        {
                            log.LogDebug("Importing using a cache.");
                            // Entities are only read from the file here; they are imported later
                            // by ProcessImportedObjects.
                            IORMEntity[] allImportedEntities = ImportExportService.Instance.ReadAllEntitiesFromFile(UserContextHolder.GetCurrent(), fileData);
                            if (!fileData.FileName.ToLower().EndsWith(".decobj"))
                            {
                                // aFile.DirectoryName is objectsDir's full path, so ".Expanded"
                                // names a sibling folder, e.g. "C:\m\Objects" gives
                                // "C:\m\Objects.Expanded". Each entity is exported there as its
                                // own file. A post-process entry is recorded only when
                                // ExportOneEntity returns a file.
                                DirectoryInfo dirInfo = new DirectoryInfo(aFile.DirectoryName + ".Expanded");
                                if (!dirInfo.Exists) dirInfo.Create();
                                foreach (IORMEntity importedEntity in allImportedEntities)
                                {
                                    FileInfo info = EntitySerializer.ExportOneEntity(importedEntity, dirInfo.FullName, moduleName, true, false);
                                    if (info != null) PostProcessList[importedEntity] = new ImportInfo()
                                    {
                                        DirectoryName = dirInfo.FullName,
                                        InDatFile = true,
                                        FileName = file,
                                        ExpandedFileName = info.FullName,
                                        ModuleName = moduleName
                                    };
                                }
                                // Only this branch records the file as installed, so .decobj files
                                // and direct imports are not marked by ImportObjects and will be
                                // offered again on a later onlyIfNewer run.
                                ModuleResource.SaveResource(ResourceType.ImportObject, new FileInfo(Path.Combine(objectsDir, fileData.FileName)), moduleName);
                            }
                            else
                            {
                                foreach (IORMEntity importedEntity in allImportedEntities)
                                {
                                    // For .decobj files, the entry points back at the original
                                    // file, with InDatFile false and no ExpandedFileName.
                                    PostProcessList[importedEntity] = new ImportInfo()
                                    {
                                        DirectoryName = objectsDir,
                                        InDatFile = false,
                                        FileName = Path.Combine(objectsDir, fileData.FileName),
                                        ModuleName = moduleName
                                    };
                                }
                            }

                            // The debug listing names AbstractEntity instances by EntityName and
                            // other entities only by their type.
                            if (log.IsDebugEnabled)
                            {
                                foreach (var dd in allImportedEntities)
                                    if (typeof(AbstractEntity).IsAssignableFrom(dd.GetType()))
                                        log.LogDebug("Entity in {0}: {1} [{2}]", aFile.Name, (dd as AbstractEntity).EntityName, dd.GetType().FullName);
                                    else
                                        log.LogDebug("Entity in {0}: is a {1} but nothing else known", aFile.Name, dd.GetType().FullName);
                            }

                            // Entities join the shared pending list only after all their
                            // post-process entries have been recorded.
                            ObjectsToImportList.AddRange(allImportedEntities);
                        }
                        else continue;
                    }
                    else
                    {
                        log.LogDebug("Importing directly without cache.");
                        // The direct path imports in the current user context right away and
                        // leaves no entries in the pending lists.
                        ImportExportService.Instance.ImportFromFile(UserContextHolder.GetCurrent(), fileData);
                    }
                }
                catch (Exception ex)
                {
                    log.LogError(ex, string.Format("error importing entities from '{0}'", aFile.FullName));
                }
                if (log.IsDebugEnabled) log.LogDebug("objects file '{0}' imported successfully", aFile.FullName);
            }
        } // ImportObjects

        /// <summary>
        /// Runs the completion hook on each queued entity and also on its ExtensionData when that
        /// is IImportable, so one entity can trigger two calls. The queue holds only IImportable
        /// entities, so the extension check is reached only for entities that are themselves
        /// importable. The queue is then replaced with an empty list.
        /// </summary>
        public static void RunImportComplete()
        {
            foreach (IORMEntity entity in ObjectsToCallImportCompletedOn)
            {
                if (entity is IImportable) ((IImportable)entity).ImportEntityCompleted();
                if (entity is AbstractEntity)
                {
                    if (((entity as AbstractEntity).ExtensionData != null) && ((entity as AbstractEntity).ExtensionData is IImportable))
                    {
                        ((entity as AbstractEntity).ExtensionData as IImportable).ImportEntityCompleted();
                    }
                }
            }
            ObjectsToCallImportCompletedOn = new List<IORMEntity>();
        }

        /// <summary>
        /// Zero before any cached import and again right after ProcessImportedObjects, because that
        /// method resets the list.
        /// </summary>
        public static int GetObjectsToImportCount()
        {
            return ObjectsToImportList.Count;
        }

        /// <summary>
        /// Imports the pending entities in ordered groups. First come IImportOrder entities with
        /// BeforeFolders. Next come folders derived from that first group. Then come IImportOrder
        /// entities with BeforeOtherEntities but not BeforeFolders, minus those folders. Last come
        /// all the rest. Afterwards it queues importables, rebuilds the code bucket when needed,
        /// and clears the pending list.
        /// </summary>
        public static void ProcessImportedObjects()
        {
            IORMEntity[] allOldImportedFolders;

            //Sorting folders if they come from new version of Decision.
            allOldImportedFolders = ObjectsToImportList.Where(dd => (dd is IImportOrder) && (dd as IImportOrder).BeforeFolders()).ToArray();
            // Array.Sort with a comparison delegate is not stable, so entities that compare equal
            // under CompareSortOrder may change relative order.
            Array.Sort(allOldImportedFolders, (object1, object2) => { return (object1 as IImportOrder).CompareSortOrder(object2); });
            TorveNor.ServiceLayer.Services.ImportExport.ImportExportService.Instance.ImportEntities(allOldImportedFolders);

            // The second group takes BeforeOtherEntities entities that are not in the first group,
            // sorted by the same comparison.
            var remainingOldObjects = ObjectsToImportList.Where(dd => (dd is IImportOrder) && (dd as IImportOrder).BeforeOtherEntities() && !(dd as IImportOrder).BeforeFolders()).ToArray();
            Array.Sort(remainingOldObjects, (object1, object2) => { return (object1 as IImportOrder).CompareSortOrder(object2); });
            // sorting folders
            var allFoldersToImport = TorveNor.ServiceLayer.Services.ImportExport.ImportExportService.GetFoldersToImportFromAllEntities(
                new List<IORMEntity>(allOldImportedFolders));  // in order to add folders in the same sort order that the file was originally sorted
            // import folders
            TorveNor.ServiceLayer.Services.ImportExport.ImportExportService.Instance.ImportEntities(allFoldersToImport.ToArray());
            // import entities that are not folders or roles (roles have the same sort order as users so need to be treated as folders)
            TorveNor.ServiceLayer.Services.ImportExport.ImportExportService.Instance.ImportEntities(remainingOldObjects.Except(allFoldersToImport.ToArray()).ToArray());

            // import other
            IORMEntity[] allOtherObjects = ObjectsToImportList.Where(dd => !(dd is IImportOrder) || ((dd is IImportOrder) && !(dd as IImportOrder).BeforeOtherEntities() && !(dd as IImportOrder).BeforeFolders())).ToArray();
            // The three filters split the list with no overlap. The first group has BeforeFolders.
            // The second has BeforeOtherEntities without BeforeFolders. This last group takes
            // non-IImportOrder entities plus IImportOrder entities with neither flag.
            TorveNor.ServiceLayer.Services.ImportExport.ImportExportService.Instance.ImportEntities(allOtherObjects);

            // call import completed on all importables
            var objsToCallCompletedOn = ObjectsToImportList.Where(dd => dd is IImportable).ToArray();
            // Items are appended rather than replaced, so two process runs before
            // RunImportComplete queue both batches.
            ObjectsToCallImportCompletedOn.AddRange(objsToCallCompletedOn);

            // check if need recreating data structures code bucket
            if (ObjectsToImportList.Count > 0)
            {
                // One DefinedDataStructure among the pending entities is enough to trigger a
                // single rebuild, which writes to "GeneratedCodeBuckets.dll.next".
                bool bNeedRecreateBuckets = false;
                foreach (IORMEntity ooo in ObjectsToImportList)
                {
                    if (ooo is DefinedDataStructure)
                    {
                        bNeedRecreateBuckets = true;
                        break;
                    }
                }
                if (bNeedRecreateBuckets)
                {
                    TorveNor.ServiceLayer.Services.DataStore.DataStructureService.RebuildCodeBucket(new string[0], "GeneratedCodeBuckets.dll.next", false, false, true);
                }
            }
            // A new list is assigned instead of clearing, so the arrays built above from the old
            // list stay intact.
            ObjectsToImportList = new List<IORMEntity>();
        }

        /// <summary>
        /// Inserts the folders whose EntityFolderID equals parentFolder.FolderID right after the
        /// parent, then recurses into each child, giving depth-first order. For example, p with
        /// children c1 and c2, where c1 has child g1, yields p, c1, g1, c2. The parent must already
        /// be in sortedList, and every element of allFolders must cast to Folder.
        /// </summary>
        private static void AddChildFolders(Folder parentFolder, List<IORMEntity> sortedList, IORMEntity[] allFolders)
        {
            IORMEntity[] childFromDir = allFolders.Where(f => ((Folder)f).EntityFolderID == parentFolder.FolderID).ToArray();
            int index = sortedList.IndexOf(parentFolder);
            sortedList.InsertRange(index + 1, childFromDir);
            foreach (var childDir in childFromDir)
            {
                AddChildFolders(childDir as Folder, sortedList, allFolders);
            }
        }

        /// <summary>
        /// Orders files by a dependency graph read from dependenciesFile, whose root element is
        /// "Dependencies". Null files throws, an empty array is returned as is, and a file with no
        /// entries leaves the order unchanged. Files are matched by FileInfo.Name,
        /// case-sensitively.
        /// </summary>
        public static FileInfo[] SortFiles(FileInfo[] files, FileInfo dependenciesFile)
        {
            if (files == null) throw new ArgumentNullException("files");
            if (files.Length == 0) return files;
            // read dependencies file
            XmlSerializer ser = new XmlSerializer(typeof(FileDependency[]), new XmlRootAttribute("Dependencies"));
            FileDependency[] dependencies;
            using (Stream stream = dependenciesFile.OpenRead())
                dependencies = (FileDependency[])ser.Deserialize(stream);
            // build dependencies graph    
            HashSet<string> allFileNames = new HashSet<string>();
            Dictionary<string, HashSet<string>> dependencyGraph = new Dictionary<string, HashSet<string>>();
            foreach (FileDependency fileDependency in dependencies)
            {
                if (fileDependency.DependsOn != null)
                {
                    // Collects every name mentioned as a dependency, so that names without their
                    // own entry still get a graph node below. A repeated FileName entry overwrites
                    // the earlier one.
                    allFileNames = new HashSet<string>(allFileNames.Concat(fileDependency.DependsOn));
                    dependencyGraph[fileDependency.FileName] = new HashSet<string>(fileDependency.DependsOn);
                }
                else
                    dependencyGraph[fileDependency.FileName] = new HashSet<string>();
            }
            // No entries at all means no ordering information, so the caller's order is kept.
            if (dependencyGraph.Count == 0) return files;
            foreach (string fn in allFileNames)
            {
                if (!dependencyGraph.ContainsKey(fn))
                    dependencyGraph[fn] = new HashSet<string>();
            }
            // get topological order
            string[] order = GraphUtilities.GetTopologicalOrder(dependencyGraph);
            // create a custom sorted file info array
            Dictionary<string, FileInfo> filesDic = new Dictionary<string, FileInfo>();
            foreach (FileInfo file in files)
                filesDic[file.Name] = file;
            List<FileInfo> sortedFileInfos = new List<FileInfo>();
            // Walks names in the order GraphUtilities.GetTopologicalOrder returns, taking only
            // names that match a real file. Each match is removed so it is not appended again.
            foreach (string fileName in order)
            {
                if (filesDic.ContainsKey(fileName))
                {
                    sortedFileInfos.Add(filesDic[fileName]);
                    filesDic.Remove(fileName);
                }
            }
            // Files not named in the graph are appended after the ordered ones. Example: with
            // x.sql, a.sql and b.sql where only a and b appear in the graph, a and b come first in
            // topological order and x follows.
            return sortedFileInfos.Concat(filesDic.Values).ToArray();
        }

        /// <summary>
        /// Runs the *.sql files of path, dependency-sorted when Dependencies.xml exists, after
        /// clearing the ORM database object cache. Any read or execution error stops the whole run,
        /// so the failing file is not recorded and later files are not run.
        /// </summary>
        public static void InstallSQLScripts(string path, string moduleName, bool onlyIfNewer)
        {
            DynamicORM orm = new DynamicORM();
            log.LogDebug("looking for new/modified sql script files");
            FileInfo[] files = new DirectoryInfo(path).GetFiles("*.sql");
            FileInfo depsFile = new FileInfo(Path.Combine(path, DEPENDENCIES_FILE_NAME));
            if (depsFile.Exists)
            {
                log.LogDebug("sorting sql script files by order (in '{0}')", depsFile);
                files = SortFiles(files, depsFile);
            }
            ORMDatabaseObjects.CleanCache();
            foreach (FileInfo scriptFile in files)
            {
                if (onlyIfNewer)
                {
                    if (!ModuleResource.NeedsInstallation(ResourceType.SQLScript, scriptFile, moduleName))
                    {
                        log.LogDebug("sql script '{0}' is up to date", scriptFile.Name);
                        continue;
                    }
                }
                if (log.IsDebugEnabled) log.LogDebug("found sql scripts to install : {0}", scriptFile.Name);
                // When an ORM database object is registered for this script's file name, its basic
                // types are checked before the script runs.
                IORMDatabaseObject ormDatabaseObject = ORMDatabaseObjects.GetORMDatabaseObjectByFileName(scriptFile.Name);
                if (ormDatabaseObject != null) ormDatabaseObject.CheckBasicTypes();
                string text;
                try
                {
                    text = File.ReadAllText(scriptFile.FullName);
                }
                catch (Exception ex)
                {
                    log.LogError(ex, "error reading sql script file : " + scriptFile.FullName);
                    throw new Exception("error reading sql script file : " + scriptFile.FullName, ex);
                }
                log.LogDebug("executing sql script");
                // Without command delimiters, the whole file runs as one statement. With them,
                // RemoveEmptyEntries drops empty pieces. For example, delimiters {";"} turn
                // "A;B;\n" into "A", "B" and "\n", and the last piece is skipped by the blank
                // check below.
                string[] statements = new string[] { text };
                if (DynamicORM.DatabaseDriver.CommandDelimiters != null)
                    statements = text.Split(DynamicORM.DatabaseDriver.CommandDelimiters, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < statements.Length; i++)
                {
                    string statement = statements[i];
                    if (string.IsNullOrEmpty(statement.TrimEnd()))
                    {
                        continue;
                    }
                    log.LogDebug("runnning sql statement :\r\n{0}", statement);
                    try
                    {
                        orm.RunCommand(new SqlStatementQuery(statement, false));
                    }
                    catch (Exception ex)
                    {
                        log.LogError(ex, "error executing sql script from file : " + scriptFile.FullName);
                        throw new Exception("error executing sql script from file : " + scriptFile.FullName, ex);
                    }
                }

                if (log.IsDebugEnabled) log.LogDebug("sql script file '{0}' installed successfully", scriptFile.FullName);
                if (onlyIfNewer)
                {
                    // A script is recorded as installed only in onlyIfNewer mode, after all its
                    // statements have succeeded.
                    ModuleResource.SaveResource(ResourceType.SQLScript, scriptFile, moduleName, null, null);
                }
            }
        }

        /// <summary>
        /// Runs the *.cli files of path, dependency-sorted when Dependencies.xml exists.
        /// Initialization mode is switched on once for the batch, and its session id is passed to
        /// every script. The finally block switches it off even when a script throws; a null
        /// session throws before the try, so TurnOff is not called for it.
        /// </summary>
        public static void InstallScriptsFromDirectory(string path, string moduleName, bool onlyIfNewer)
        {
            if (path == null) throw new ArgumentNullException("path");
            FileInfo[] files = new DirectoryInfo(path).GetFiles("*.cli");
            FileInfo depsFile = new FileInfo(Path.Combine(path, DEPENDENCIES_FILE_NAME));
            if (depsFile.Exists)
            {
                log.LogDebug("sorting script files by order (in '{0}')", depsFile);
                files = SortFiles(files, depsFile);
            }
            // look for scripts to install
            bool hasScriptsToInstall = false;
            // A first pass only looks for any file that needs installing, so initialization mode
            // is not switched on when everything is up to date. Without onlyIfNewer, the mode is
            // switched on even when there are no files.
            if (onlyIfNewer)
            {
                foreach (FileInfo scriptFile in files)
                {
                    if (ModuleResource.NeedsInstallation(ResourceType.CLIScript, scriptFile, moduleName))
                    {
                        hasScriptsToInstall = true;
                        break;
                    }
                }
            }
            else
            {
                hasScriptsToInstall = true;
            }
            if (hasScriptsToInstall)
            {
                // turn initialization mode on
                log.LogDebug("turning on initialization mode");
                string session = InitializationHelper.TurnOn();
                if (session == null)
                    throw new Exception("session id returned by InitializationHelper.TurnOn is null");

                try
                {
                    foreach (FileInfo scriptFile in files)
                    {
                        if (onlyIfNewer)
                        {
                            // Each file is checked again, so up-to-date files are skipped inside
                            // the batch.
                            if (!ModuleResource.NeedsInstallation(ResourceType.CLIScript, scriptFile, moduleName))
                            {
                                log.LogDebug("script '{0}' is up to date", scriptFile.Name);
                                continue;
                            }
                        }
                        log.LogDebug("installing script '{0}'", scriptFile.Name);
                        InitializationHelper.ExecuteScriptFile(scriptFile.FullName, session);
                        if (onlyIfNewer)
                        {
                            ModuleResource.SaveResource(ResourceType.CLIScript, scriptFile, moduleName, null, null);
                        }
                    }
                }
                finally
                {
                    // turn initialization mode off
                    log.LogDebug("turning off initialization mode");
                    InitializationHelper.TurnOff(session);
                }
            }
        }
        #endregion

        #region Imported Resources

        /// <summary>
        /// Deletes each file that ImportedResources lists for resourcesDir. With failOnDeleteError
        /// false, a delete error is logged and the loop moves on. With it true, the first error
        /// stops the loop and reaches the outer catch, which wraps it again. The caller then sees a
        /// directory-level exception whose inner exception holds the per-file one.
        /// </summary>
        private static void RemoveImportedResources(string resourcesDir, bool failOnDeleteError)
        {
            if (resourcesDir == null) throw new ArgumentNullException("resourcesDir");
            if (log.IsDebugEnabled) log.LogDebug("looking for imported resources of in directory {0} to remove", resourcesDir);
            try
            {
                TorveNor.Utilities.ImportedResources importedResources = new TorveNor.Utilities.ImportedResources(resourcesDir);
                FileInfo[] allImportedResources = importedResources.GetAllImportedResources();
                foreach (FileInfo oneImportedResourceFile in allImportedResources)
                {
                    if (log.IsDebugEnabled) log.LogDebug("removing imported resource {0}", oneImportedResourceFile.FullName);
                    try
                    {
                        oneImportedResourceFile.Delete();
                    }
                    catch (Exception ex)
                    {
                        if (log.IsErrorEnabled) log.LogError(ex, "error removing imported resource " + oneImportedResourceFile.FullName);
                        if (failOnDeleteError) throw new Exception("error removing imported resource " + oneImportedResourceFile.FullName, ex);
                    }
                }
            }
            catch (Exception ex)
            {
                if (log.IsErrorEnabled) log.LogError(ex, "error removing imported resources at directory " + resourcesDir);
                throw new Exception("error removing imported resources at directory " + resourcesDir, ex);
            }
        }     

        #endregion

    }

}
