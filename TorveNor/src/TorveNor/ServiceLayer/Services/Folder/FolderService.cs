using System;
using System.Linq;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Folder
{
    /// <summary>
    /// Reads and writes the folder tree through the ORM.
    /// </summary>
    public class FolderService
    {
        private static readonly FolderService instance = new FolderService();
        private readonly ORM<Folder> orm = new ORM<Folder>();

        public static FolderService Instance => instance;

        public void Save(AbstractUserContext userContext, Folder folder)
        {
            if (string.IsNullOrEmpty(folder.FolderID)) folder.FolderID = Guid.NewGuid().ToString();
            orm.Store(folder);
        }

        public Folder GetByID(AbstractUserContext userContext, string folderId)
        {
            return orm.Fetch(folderId);
        }

        public Folder[] GetSubFolders(AbstractUserContext userContext, string folderId)
        {
            WhereCondition parent = string.IsNullOrEmpty(folderId)
                ? new FieldWhereCondition("entity_folder_id", QueryMatchType.IsNull, null)
                : new FieldWhereCondition("entity_folder_id", QueryMatchType.Equals, folderId);
            return orm.Fetch(new[] { parent }, false, true);
        }

        /// <summary>The folder found by following the names of <paramref name="path"/> ("System/Designers/...") from the roots; null when one is missing.</summary>
        public Folder GetFolderByPath(AbstractUserContext userContext, string path)
        {
            Folder folder = null;
            foreach (string name in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                folder = GetSubFolders(userContext, folder?.FolderID).FirstOrDefault(f => f.EntityName == name);
                if (folder == null) return null;
            }
            return folder;
        }

        /// <summary>Deletes the folder and its sub folders. The entities filed in them are kept in their own tables and are not deleted here, whatever <paramref name="deleteEntities"/> says.</summary>
        public void DeleteFolder(AbstractUserContext userContext, string folderId, bool deleteEntities)
        {
            foreach (Folder sub in GetSubFolders(userContext, folderId))
                DeleteFolder(userContext, sub.FolderID, deleteEntities);
            Folder folder = orm.Fetch(folderId);
            if (folder != null) orm.Delete(folder);
        }

        /// <summary>The id of the folder at <paramref name="path"/> ("A/B") under the folder <paramref name="rootFolderId"/>; each missing folder is made with the behaviour given.</summary>
        public static string CreateSubPath(AbstractUserContext userContext, string rootFolderId, string path, string folderBehaviorType)
        {
            string folderId = rootFolderId;
            foreach (string name in (path ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Folder folder = Instance.GetSubFolders(userContext, folderId).FirstOrDefault(f => f.EntityName == name);
                if (folder == null)
                {
                    folder = new Folder(Guid.NewGuid().ToString(), name, folderId) { FolderBehaviorType = folderBehaviorType };
                    Instance.Save(userContext, folder);
                }
                folderId = folder.FolderID;
            }
            return folderId;
        }
    }
}
