/*
 * Declares the WCF contract for folder work: walking the folder tree, reading a folder's view,
 * parents and subfolders, searching and filtering entities, and listing the actions a user may
 * run. Every operation takes an AbstractUserContext first, so the caller's context travels with
 * each call. GetActionsForAnyEntity names SessionUserContext as a known type, which lets WCF
 * deserialize that subclass where AbstractUserContext is declared.
 */
using System;
using System.ServiceModel;
using TorveNor.ServiceLayer.Actions.Common;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Folder
{
    /// <summary>The folder service's contract; only the operations the portal calls.</summary>
    [ServiceContract]
    public interface IFolderService
    {
        /// <summary>
        /// The FolderForTree operations return tree forms of folders. This one gives the caller's
        /// roots; the next three find a folder one level down, by id or by path.
        /// </summary>
        [OperationContract] FolderForTree[] GetMyRootFoldersForTree(AbstractUserContext userContext);
        [OperationContract] FolderForTree[] GetSubFoldersForTree(AbstractUserContext userContext, string folderId);
        [OperationContract] FolderForTree GetFolderForTreeById(AbstractUserContext userContext, string folderId);
        [OperationContract] FolderForTree GetFolderForTreeByPath(AbstractUserContext userContext, string path);
        /// <summary>
        /// Answers only whether folderId has subfolders in the tree; it returns no folders.
        /// </summary>
        [OperationContract] bool HasSubFoldersInTree(AbstractUserContext userContext, string folderId);
        /// <summary>
        /// The actions of the given types that the user may run on the entity (or folder) entityId of type entityTypeName.
        /// </summary>
        [OperationContract]
        [ServiceKnownType(typeof(SessionUserContext))]
        BaseActionType[] GetActionsForAnyEntity(AbstractUserContext userContext, EntityActionType[] types, string entityTypeName, string entityId);
        /// <summary>
        /// Takes action types as well, so a folder's view data comes back together with actions in
        /// one call.
        /// </summary>
        [OperationContract] FolderViewData GetFolderViewData(AbstractUserContext userContext, string folderId, EntityActionType[] actionTypes);
        [OperationContract] SubFolderData[] GetFoldersByPath(AbstractUserContext userContext, string path);
        /// <summary>
        /// The nullable DateTime and FolderSearchType parameters let a caller send no value for
        /// those filters, and rootFolderId gives where the search starts.
        /// </summary>
        [OperationContract] EntityHeaderData[] SearchEntities(AbstractUserContext userContext, string textToSearch, EntityTypeInfo[] entityTypes, bool excludeHidden, bool searchDescription,
            DateTime? olderThan, DateTime? newerThan, bool createdByMe, bool lastUpdatedByMe, DateTime? updatedWithinDays, DateTime? notUpdatedWithinDays, string[] tags, string rootFolderId, FolderSearchType? folderSearchType);
        /// <summary>
        /// Takes accountId explicitly, so it can ask about an account other than the caller's.
        /// </summary>
        [OperationContract] FolderPermission GetAccountEffectivePermission(AbstractUserContext userContext, string folderId, string accountId);
        /// <summary>
        /// Takes the same four arguments as GetActionsForAnyEntity and returns the actions together
        /// with the entity's description.
        /// </summary>
        [OperationContract] EntityDescriptionAndActions GetDescriptionAndActionsForAnyEntity(AbstractUserContext userContext, EntityActionType[] types, string entityTypeName, string entityId);
        /// <summary>
        /// Works on many entities at once, each given as an EntityTypeAndId pair, and returns
        /// GroupAction items rather than one list per entity.
        /// </summary>
        [OperationContract] GroupAction[] GetGroupActionsForEntities(AbstractUserContext userContext, EntityActionType[] types, EntityTypeAndId[] entities);
        [OperationContract] BaseActionType GetActionByUniqueName(AbstractUserContext userContext, string actionUniqueName);
        [OperationContract] EntityHeaderData GetEntityByID(AbstractUserContext userContext, string entityId);
        /// <summary>
        /// GetByID, GetSubFolders and GetMyRootFolders return full Folder objects, unlike the
        /// FolderForTree operations above.
        /// </summary>
        [OperationContract] Folder GetByID(AbstractUserContext userContext, string folderId);
        [OperationContract] ParentFolderData[] GetParentFolders(AbstractUserContext userContext, string folderId);
        [OperationContract] Folder[] GetSubFolders(AbstractUserContext userContext, string folderId);
        [OperationContract] Folder[] GetMyRootFolders(AbstractUserContext userContext);
        [OperationContract] string GetSystemFolderID(AbstractUserContext userContext, SystemFolder systemFolder);
        /// <summary>
        /// The WithFilters operations take filters as strings; FilterEntity takes them in the same
        /// form for one entity and returns only whether it passes.
        /// </summary>
        [OperationContract] EntityHeaderData[] SearchEntitiesWithFilters(AbstractUserContext userContext, EntityTypeInfo[] types, string rootFolderId, string searchString, string[] filters);
        [OperationContract] Folder[] GetRootFoldersWithFilters(AbstractUserContext userContext, EntityTypeInfo[] types, string[] filters);
        [OperationContract] Folder[] GetSubFoldersWithFilters(AbstractUserContext userContext, EntityTypeInfo[] types, string folderId, string[] filters);
        [OperationContract] EntityHeaderData[] GetEntitiesWithFilters(AbstractUserContext userContext, EntityTypeInfo[] types, string folderId, string[] filters);
        [OperationContract] bool FilterEntity(AbstractUserContext userContext, string entityId, string[] filters);
        [OperationContract] FavoriteReturn[] GetMyFavoriteEntities(AbstractUserContext userContext, EntityTypeInfo[] types, string[] filters);
        [OperationContract] Folder[] Search(AbstractUserContext userContext, string searchString, QueryMatchType matchType);
        [OperationContract] FolderEntitySummaryData[] GetFolderEntitySummaries(AbstractUserContext userContext, string folderId);
        /// <summary>
        /// Writes DataPair values for folderId and returns nothing.
        /// </summary>
        [OperationContract] void CommitAdditionalFolderData(AbstractUserContext userContext, string folderId, DataPair[] data);
        [OperationContract] EntityHeaderData[] GetTaggedEntities(AbstractUserContext userContext, string tagName);
        /// <summary>
        /// The only operation with a count argument; its result comes wrapped in an
        /// EntitySearchReturn rather than as an array.
        /// </summary>
        [OperationContract] EntitySearchReturn GetEntitiesForFolder(AbstractUserContext userContext, string folderId, EntityTypeInfo[] types, int count);
    }
}
