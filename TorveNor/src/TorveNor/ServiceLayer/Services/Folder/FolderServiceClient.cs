/*
 * Gives callers a typed way to run the folder, entity, search, permission and action operations of
 * IFolderService. Every method builds a lambda that calls the same-named service member with its
 * arguments unchanged, hands it to the inherited Call, and returns what Call returns. No method
 * keeps state or changes data itself. The three SearchEntities overloads form a chain: the two
 * shorter ones fill fixed defaults and forward to the full overload, which alone goes through
 * Call.
 */
using System;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Actions.Common;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Folder
{
    /// <summary>
    /// How a call actually reaches an IFolderService instance is decided by the ServiceClient base
    /// through Call; this class only adds one wrapper per operation.
    /// </summary>
    public class FolderServiceClient : ServiceClient<IFolderService>
    {
        /// <summary>
        /// The tree lookups return FolderForTree values, while GetMyRootFolders and GetSubFolders
        /// further down return Folder objects; the two families are separate service calls.
        /// </summary>
        public FolderForTree[] GetMyRootFoldersForTree(AbstractUserContext userContext) { return Call(s => s.GetMyRootFoldersForTree(userContext)); }
        public FolderForTree[] GetSubFoldersForTree(AbstractUserContext userContext, string folderId) { return Call(s => s.GetSubFoldersForTree(userContext, folderId)); }
        public FolderForTree GetFolderForTreeById(AbstractUserContext userContext, string folderId) { return Call(s => s.GetFolderForTreeById(userContext, folderId)); }
        public FolderForTree GetFolderForTreeByPath(AbstractUserContext userContext, string path) { return Call(s => s.GetFolderForTreeByPath(userContext, path)); }
        public bool HasSubFoldersInTree(AbstractUserContext userContext, string folderId) { return Call(s => s.HasSubFoldersInTree(userContext, folderId)); }
        /// <summary>
        /// actionTypes is forwarded as given; this client does no null or empty check, so the
        /// service decides how those cases behave.
        /// </summary>
        public FolderViewData GetFolderViewData(AbstractUserContext userContext, string folderId, EntityActionType[] actionTypes) { return Call(s => s.GetFolderViewData(userContext, folderId, actionTypes)); }
        public SubFolderData[] GetFoldersByPath(AbstractUserContext userContext, string path) { return Call(s => s.GetFoldersByPath(userContext, path)); }
        /// <summary>
        /// Only this overload reaches the service. The nullable DateTime and FolderSearchType
        /// parameters are what the shorter overloads send as null.
        /// </summary>
        public EntityHeaderData[] SearchEntities(AbstractUserContext userContext, string textToSearch, EntityTypeInfo[] entityTypes, bool excludeHidden, bool searchDescription,
            DateTime? olderThan, DateTime? newerThan, bool createdByMe, bool lastUpdatedByMe, DateTime? updatedWithinDays, DateTime? notUpdatedWithinDays, string[] tags, string rootFolderId, FolderSearchType? folderSearchType)
        {
            // Argument order must match IFolderService.SearchEntities exactly. Several
            // neighbouring parameters share a type (bool, DateTime?), so a swapped pair would
            // still compile.
            return Call(s => s.SearchEntities(userContext, textToSearch, entityTypes, excludeHidden, searchDescription, olderThan, newerThan, createdByMe, lastUpdatedByMe,
                updatedWithinDays, notUpdatedWithinDays, tags, rootFolderId, folderSearchType));
        }
        /// <summary>
        /// In this shortest form, excludeHidden, searchDescription, createdByMe and lastUpdatedByMe
        /// become false, and every date, tags, rootFolderId and folderSearchType become null. For
        /// example, SearchEntities(ctx, "report", types) forwards those fourteen values to the full
        /// overload.
        /// </summary>
        public EntityHeaderData[] SearchEntities(AbstractUserContext userContext, string textToSearch, EntityTypeInfo[] entityTypes) { return SearchEntities(userContext, textToSearch, entityTypes, false, false, null, null, false, false, null, null, null, null, null); }
        public FolderPermission GetAccountEffectivePermission(AbstractUserContext userContext, string folderId, string accountId) { return Call(s => s.GetAccountEffectivePermission(userContext, folderId, accountId)); }
        public BaseActionType[] GetActionsForAnyEntity(AbstractUserContext userContext, EntityActionType[] types, string entityTypeName, string entityId) { return Call(s => s.GetActionsForAnyEntity(userContext, types, entityTypeName, entityId)); }
        public EntityDescriptionAndActions GetDescriptionAndActionsForAnyEntity(AbstractUserContext userContext, EntityActionType[] types, string entityTypeName, string entityId) { return Call(s => s.GetDescriptionAndActionsForAnyEntity(userContext, types, entityTypeName, entityId)); }
        public GroupAction[] GetGroupActionsForEntities(AbstractUserContext userContext, EntityActionType[] types, EntityTypeAndId[] entities) { return Call(s => s.GetGroupActionsForEntities(userContext, types, entities)); }
        public BaseActionType GetActionByUniqueName(AbstractUserContext userContext, string actionUniqueName) { return Call(s => s.GetActionByUniqueName(userContext, actionUniqueName)); }
        public EntityHeaderData GetEntityByID(AbstractUserContext userContext, string entityId) { return Call(s => s.GetEntityByID(userContext, entityId)); }
        public Folder GetByID(AbstractUserContext userContext, string folderId) { return Call(s => s.GetByID(userContext, folderId)); }
        public ParentFolderData[] GetParentFolders(AbstractUserContext userContext, string folderId) { return Call(s => s.GetParentFolders(userContext, folderId)); }
        public Folder[] GetSubFolders(AbstractUserContext userContext, string folderId) { return Call(s => s.GetSubFolders(userContext, folderId)); }
        public Folder[] GetMyRootFolders(AbstractUserContext userContext) { return Call(s => s.GetMyRootFolders(userContext)); }
        public string GetSystemFolderID(AbstractUserContext userContext, SystemFolder systemFolder) { return Call(s => s.GetSystemFolderID(userContext, systemFolder)); }
        /// <summary>
        /// The WithFilters methods pass the filters array straight through; what each string means
        /// is decided by the service.
        /// </summary>
        public EntityHeaderData[] SearchEntitiesWithFilters(AbstractUserContext userContext, EntityTypeInfo[] types, string rootFolderId, string searchString, string[] filters) { return Call(s => s.SearchEntitiesWithFilters(userContext, types, rootFolderId, searchString, filters)); }
        public Folder[] GetRootFoldersWithFilters(AbstractUserContext userContext, EntityTypeInfo[] types, string[] filters) { return Call(s => s.GetRootFoldersWithFilters(userContext, types, filters)); }
        public Folder[] GetSubFoldersWithFilters(AbstractUserContext userContext, EntityTypeInfo[] types, string folderId, string[] filters) { return Call(s => s.GetSubFoldersWithFilters(userContext, types, folderId, filters)); }
        public EntityHeaderData[] GetEntitiesWithFilters(AbstractUserContext userContext, EntityTypeInfo[] types, string folderId, string[] filters) { return Call(s => s.GetEntitiesWithFilters(userContext, types, folderId, filters)); }
        public bool FilterEntity(AbstractUserContext userContext, string entityId, string[] filters) { return Call(s => s.FilterEntity(userContext, entityId, filters)); }
        public FavoriteReturn[] GetMyFavoriteEntities(AbstractUserContext userContext, EntityTypeInfo[] types, string[] filters) { return Call(s => s.GetMyFavoriteEntities(userContext, types, filters)); }
        public Folder[] Search(AbstractUserContext userContext, string searchString, QueryMatchType matchType) { return Call(s => s.Search(userContext, searchString, matchType)); }
        public FolderEntitySummaryData[] GetFolderEntitySummaries(AbstractUserContext userContext, string folderId) { return Call(s => s.GetFolderEntitySummaries(userContext, folderId)); }
        /// <summary>
        /// Uses the same defaults as the three-argument overload, except that excludeHidden and
        /// searchDescription come from the caller. For example, passing true, false sends
        /// excludeHidden true and searchDescription false, with all other criteria false or null.
        /// </summary>
        public EntityHeaderData[] SearchEntities(AbstractUserContext userContext, string textToSearch, EntityTypeInfo[] entityTypes, bool excludeHidden, bool searchDescription) { return SearchEntities(userContext, textToSearch, entityTypes, excludeHidden, searchDescription, null, null, false, false, null, null, null, null, null); }
        /// <summary>
        /// This operation returns nothing, so it uses a form of Call that takes a void lambda. The
        /// whole DataPair array goes in a single call.
        /// </summary>
        public void CommitAdditionalFolderData(AbstractUserContext userContext, string folderId, DataPair[] data) { Call(s => s.CommitAdditionalFolderData(userContext, folderId, data)); }
        public EntityHeaderData[] GetTaggedEntities(AbstractUserContext userContext, string tagName) { return Call(s => s.GetTaggedEntities(userContext, tagName)); }
        /// <summary>
        /// count is forwarded unchanged with no range check here, so zero or negative values reach
        /// the service as given.
        /// </summary>
        public EntitySearchReturn GetEntitiesForFolder(AbstractUserContext userContext, string folderId, EntityTypeInfo[] types, int count) { return Call(s => s.GetEntitiesForFolder(userContext, folderId, types, count)); }
    }
}
