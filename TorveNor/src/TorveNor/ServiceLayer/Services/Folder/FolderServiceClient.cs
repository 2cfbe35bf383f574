using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Folder
{
    public class FolderServiceClient : ServiceClient<IFolderService>
    {
        public FolderForTree[] GetMyRootFoldersForTree(AbstractUserContext userContext) { return Call(s => s.GetMyRootFoldersForTree(userContext)); }
        public FolderForTree[] GetSubFoldersForTree(AbstractUserContext userContext, string folderId) { return Call(s => s.GetSubFoldersForTree(userContext, folderId)); }
        public FolderForTree GetFolderForTreeById(AbstractUserContext userContext, string folderId) { return Call(s => s.GetFolderForTreeById(userContext, folderId)); }
        public FolderForTree GetFolderForTreeByPath(AbstractUserContext userContext, string path) { return Call(s => s.GetFolderForTreeByPath(userContext, path)); }
        public bool HasSubFoldersInTree(AbstractUserContext userContext, string folderId) { return Call(s => s.HasSubFoldersInTree(userContext, folderId)); }
        public BaseActionType[] GetActionsForAnyEntity(AbstractUserContext userContext, EntityActionType[] types, string entityTypeName, string entityId) { return Call(s => s.GetActionsForAnyEntity(userContext, types, entityTypeName, entityId)); }
        public FolderViewData GetFolderViewData(AbstractUserContext userContext, string folderId, EntityActionType[] actionTypes) { return Call(s => s.GetFolderViewData(userContext, folderId, actionTypes)); }
        public FolderPermission GetAccountEffectivePermission(AbstractUserContext userContext, string folderId, string accountId) { return Call(s => s.GetAccountEffectivePermission(userContext, folderId, accountId)); }
    }
}
