using System;
using System.IO;
using System.Linq;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.ServiceManagement;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Modules
{
    /// <summary>
    /// The installed modules: each is a folder under the modules folder, named after the module, whose extension data is
    /// its <see cref="ModuleInstallation"/>; its package is Modules\&lt;name&gt;.zip, unpacked beside it.
    /// </summary>
    public class ModuleInstallationService
    {
        public const string MODULES_FOLDER_ID = "MODULES FOLDER";
        public static readonly ModuleInstallationService Instance = new ModuleInstallationService();
        private static readonly Log log = new Log("Modules");

        /// <summary>Modules\ of the current directory (the server's own folder), as the module import takes it.</summary>
        private static string ModulesDirectory => Path.GetFullPath("Modules");

        public static Folder.Folder GetModuleFolder(string moduleName)
        {
            return GetAllModulesFolders().FirstOrDefault(f => f.EntityName == moduleName);
        }

        public static Folder.Folder[] GetAllModulesFolders()
        {
            return new ORM<Folder.Folder>().Fetch(new WhereCondition[] { new FieldWhereCondition("entity_folder_id", QueryMatchType.Equals, MODULES_FOLDER_ID) }, false, true);
        }

        /// <summary>Unpacks Modules\&lt;name&gt;.zip into Modules\&lt;name&gt; (emptied first) and writes there importInfo.txt: the zip's size and last write time.</summary>
        public static void UnpackModule(string moduleName)
        {
            FileInfo zip = new FileInfo(Path.Combine(ModulesDirectory, moduleName + ".zip"));
            DirectoryInfo target = new DirectoryInfo(Path.Combine(ModulesDirectory, moduleName));
            log.LogDebug("unpacking module {0} into {1}", zip.FullName, target.FullName);
            if (target.Exists) target.Delete(true);
            target.Create();
            ZipUtilities.UnzipFile(zip, target);
            File.WriteAllLines(Path.Combine(target.FullName, "importInfo.txt"), new[] { zip.Length.ToString(), zip.LastWriteTime.ToString() });
        }

        /// <summary>Makes the module's folder (not yet imported) and returns its id.</summary>
        public string CreateModule(AbstractUserContext userContext, string moduleName, bool isInstalled)
        {
            Folder.Folder folder = new Folder.Folder(Guid.NewGuid().ToString(), moduleName, MODULES_FOLDER_ID)
            {
                FolderBehaviorType = typeof(ModuleInstallation).FullName,
                ExtensionData = new ModuleInstallation() { IsInstalled = isInstalled }
            };
            Folder.FolderService.Instance.Save(userContext, folder);
            return folder.FolderID;
        }

        /// <summary>Uninstalls the module and deletes its folder.</summary>
        public void Delete(AbstractUserContext userContext, string folderId)
        {
            UnInstallModule(userContext, folderId);
            Folder.FolderService.Instance.DeleteFolder(userContext, folderId, true);
        }

        /// <summary>Drops the resources the module installed and marks it neither installed nor imported.</summary>
        public void UnInstallModule(AbstractUserContext userContext, string folderId)
        {
            Folder.Folder folder = Folder.FolderService.Instance.GetByID(userContext, folderId);
            if (folder == null) return;
            log.LogDebug("uninstalling module {0}", folder.EntityName);
            DynamicORM orm = new DynamicORM();
            foreach (Type type in new[] { typeof(ServiceLibrary), typeof(CliLibrary), typeof(WebLibrary), typeof(WebPagesFile), typeof(SilverLightLibrary), typeof(AgentLibrary) })
                foreach (AbstractServiceResource resource in orm.Fetch(type, new WhereCondition[] { new FieldWhereCondition("module_name", QueryMatchType.Equals, folder.EntityName) }, false, true))
                    orm.Delete(type, resource.Id);
            ModuleInstallation installation = folder.GetExtensionData<ModuleInstallation>() ?? new ModuleInstallation();
            installation.IsInstalled = false;
            installation.IsImported = false;
            folder.ExtensionData = installation;
            Folder.FolderService.Instance.Save(userContext, folder);
        }
    }
}
