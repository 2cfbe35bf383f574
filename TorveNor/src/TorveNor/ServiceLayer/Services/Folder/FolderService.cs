using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Folder
{
    /// <summary>
    /// The folders, kept through the ORM (table folder). A user's root folders are the folders without a parent,
    /// and the user's home folder.
    /// </summary>
    [AutoRegisterService("FolderService", typeof(IFolderService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class FolderService : IFolderService
    {
        public static readonly FolderService Instance = new FolderService();

        private readonly ORM<Folder> folders = new ORM<Folder>();

        private Folder[] GetChildren(string folderId)
        {
            return folders.Fetch(new WhereCondition[] {
                new FieldWhereCondition("entity_folder_id", folderId == null ? QueryMatchType.IsNull : QueryMatchType.Equals, folderId == null ? (object)true : folderId),
                new FieldWhereCondition("show_in_tree", QueryMatchType.Equals, true) }, false, true);
        }

        private FolderForTree ForTree(Folder folder)
        {
            if (folder == null) return null;
            return new FolderForTree()
            {
                FolderID = folder.FolderID,
                FolderName = folder.EntityName,
                EntityFolderID = folder.EntityFolderID,
                FullPath = folder.FullPath,
                ShowInTree = folder.ShowInTree,
                HasSubFolders = GetChildren(folder.FolderID).Length > 0,
                NestingLevel = string.IsNullOrEmpty(folder.FullPath) ? 1 : folder.FullPath.Split('/').Length,
                AvailableForDisplayType = true
            };
        }

        [RegisterUser]
        public FolderForTree[] GetMyRootFoldersForTree(AbstractUserContext userContext)
        {
            string homeFolderId = AccountService.Instance.GetCurrentAccount(userContext).HomeFolderID;
            return GetChildren(null).Where(f => f.FolderID != homeFolderId).OrderBy(f => f.EntityName).Select(ForTree).ToArray();
        }

        [RegisterUser]
        public FolderForTree[] GetSubFoldersForTree(AbstractUserContext userContext, string folderId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            return GetChildren(folderId).OrderBy(f => f.EntityName).Select(ForTree).ToArray();
        }

        [RegisterUser]
        public FolderForTree GetFolderForTreeById(AbstractUserContext userContext, string folderId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            return ForTree(folders.Fetch(folderId));
        }

        [RegisterUser]
        public FolderForTree GetFolderForTreeByPath(AbstractUserContext userContext, string path)
        {
            AccountService.Instance.CheckUserContext(userContext);
            return ForTree(folders.Fetch(new WhereCondition[] { new FieldWhereCondition("full_path", QueryMatchType.Equals, (path ?? "").Trim('/')) }, false, true).FirstOrDefault());
        }

        [RegisterUser]
        public bool HasSubFoldersInTree(AbstractUserContext userContext, string folderId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            return GetChildren(folderId).Length > 0;
        }

        /// <summary>The folder with its parents (nearest first). Its pages and actions come from the stored pages
        /// and actions of the folder, which this build does not keep yet: none are listed.</summary>
        [RegisterUser]
        public FolderViewData GetFolderViewData(AbstractUserContext userContext, string folderId, EntityActionType[] actionTypes)
        {
            AccountService.Instance.CheckUserContext(userContext);
            Folder folder = folders.Fetch(folderId);
            if (folder == null) return null;
            List<ParentFolderData> parents = new List<ParentFolderData>();
            for (Folder parent = folder.EntityFolderID == null ? null : folders.Fetch(folder.EntityFolderID); parent != null;
                parent = parent.EntityFolderID == null ? null : folders.Fetch(parent.EntityFolderID))
                parents.Add(new ParentFolderData() { FolderId = parent.FolderID, FolderName = parent.EntityName });
            return new FolderViewData() { FolderID = folder.FolderID, FolderName = folder.EntityName, ShowInTree = folder.ShowInTree, Parents = parents.ToArray() };
        }

        /// <summary>READ on the public folder and the folders below it, and on an account's home folder for that account.</summary>
        public FolderPermission GetAccountEffectivePermission(AbstractUserContext userContext, string folderId, string accountId)
        {
            Folder folder = folders.Fetch(folderId);
            if (folder == null) return FolderPermission.NONE;
            Folder publicFolder = folders.Fetch(SystemFolder.PublicFolder.ToString());
            bool isPublic = publicFolder != null && (folder.FullPath == publicFolder.FullPath || folder.FullPath.StartsWith(publicFolder.FullPath + "/"));
            Account account = accountId == null ? null : new ORM<Account>().Fetch(accountId);
            bool isHome = account != null && account.HomeFolderID == folderId;
            return isPublic || isHome ? FolderPermission.READ : FolderPermission.NONE;
        }

        /// <summary>Makes the folder unless it exists; its full path follows its parent's.</summary>
        public Folder EnsureFolder(string folderId, string name, string parentFolderId)
        {
            Folder folder = folders.Fetch(folderId);
            if (folder != null) return folder;
            Folder parent = parentFolderId == null ? null : folders.Fetch(parentFolderId);
            folder = new Folder() { FolderID = folderId, EntityName = name, EntityFolderID = parentFolderId, FullPath = parent == null ? name : parent.FullPath + "/" + name };
            folders.Store(folder);
            return folder;
        }

        /// <summary>The actions an entity offers come from the actions' area (folder behaviours); none is in the build yet.</summary>
        [RegisterUser]
        public BaseActionType[] GetActionsForAnyEntity(AbstractUserContext userContext, EntityActionType[] types, string entityTypeName, string entityId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            return new BaseActionType[0];
        }
    }
}
