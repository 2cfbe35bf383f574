/*
 * Serves the portal's folder hierarchy. Folders are ORM records linked to their parent through
 * EntityFolderID (null at the root), carry a '/'-separated FullPath, and appear in the tree when
 * ShowInTree is set. On this base the service answers tree and path lookups, builds a folder's
 * view (parents, pages, data), searches entity header rows by text, type, date, owner, folder and
 * tag, and gathers the actions offered on entities, where a folder's behaviour class may reshape
 * them. Most public methods check the user context first, and tag, favourite and folder-data
 * records are read through ORMs created per call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Actions.Common;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities;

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
        /// <summary>
        /// Lets the static CreateSubPath and other in-process code call the service directly.
        /// </summary>
        public static readonly FolderService Instance = new FolderService();

        /// <summary>
        /// Every call on this instance uses the same folders field.
        /// </summary>
        private readonly ORM<Folder> folders = new ORM<Folder>();

        /// <summary>The entity types a folder's summary carries as themselves.</summary>
        private static readonly Type[] summaryKnownTypes = typeof(FolderEntitySummaryData).GetCustomAttributes(typeof(KnownTypeAttribute), false).Select(k => ((KnownTypeAttribute)k).Type).ToArray();

        /// <summary>
        /// Returns the child folders shown in the tree; a null id matches folders with no parent,
        /// which are the roots, and the IsNull condition takes true as its value. ForTree and
        /// WithSubFolderFlag each call this once per folder to set HasSubFolders, so listing n
        /// folders runs n extra queries.
        /// </summary>
        private Folder[] GetChildren(string folderId)
        {
            return folders.Fetch(new WhereCondition[] {
                new FieldWhereCondition("entity_folder_id", folderId == null ? QueryMatchType.IsNull : QueryMatchType.Equals, folderId == null ? (object)true : folderId),
                new FieldWhereCondition("show_in_tree", QueryMatchType.Equals, true) }, false, true);
        }

        /// <summary>
        /// Maps a stored folder to its tree form, and null to null. NestingLevel counts the parts
        /// of FullPath: A/B/C gives 3, and a null or empty path gives 1.
        /// </summary>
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
            // Lists the parentless tree folders sorted by name, leaving out the account's home
            // folder.
            string homeFolderId = AccountService.Instance.GetCurrentAccount(userContext).HomeFolderID;
            return GetChildren(null).Where(f => f.FolderID != homeFolderId).OrderBy(f => f.EntityName).Select(ForTree).ToArray();
        }

        [RegisterUser]
        public FolderForTree[] GetSubFoldersForTree(AbstractUserContext userContext, string folderId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // A null folderId lists the root folders, and here the home folder is not left out.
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
            // Slashes at both ends are trimmed, so /A/B/ matches a stored A/B; the first matching
            // folder is used, and no match gives null.
            return ForTree(folders.Fetch(new WhereCondition[] { new FieldWhereCondition("full_path", QueryMatchType.Equals, (path ?? "").Trim('/')) }, false, true).FirstOrDefault());
        }

        [RegisterUser]
        public bool HasSubFoldersInTree(AbstractUserContext userContext, string folderId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // Counts only children shown in the tree, as HasSubFolders does.
            return GetChildren(folderId).Length > 0;
        }

        /// <summary>The folder with its parents (nearest first). Its pages and actions come from the stored pages
        /// and actions of the folder, which this build does not keep yet: none are listed.</summary>
        [RegisterUser]
        public FolderViewData GetFolderViewData(AbstractUserContext userContext, string folderId, EntityActionType[] actionTypes)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // An unknown folder gives null instead of an exception.
            Folder folder = folders.Fetch(folderId);
            if (folder == null) return null;
            List<ParentFolderData> parents = new List<ParentFolderData>();
            // Walks up the EntityFolderID links with one fetch per level, nearest parent first,
            // and stops at a folder with no parent or at a parent id that is not stored.
            for (Folder parent = folder.EntityFolderID == null ? null : folders.Fetch(folder.EntityFolderID); parent != null;
                parent = parent.EntityFolderID == null ? null : folders.Fetch(parent.EntityFolderID))
                parents.Add(new ParentFolderData() { FolderId = parent.FolderID, FolderName = parent.EntityName });
            // The folder's pages: the page elements stored in it, in name order, each a default page for every display type.
            ViewPageData[] pages = ConfigurationStorage.ConfigurationStorageService.Instance.FindConfigurationsInFolderByQuery(userContext, folderId, null)
                .Where(r => r.ElementType == ConfigurationStorage.ElementType.Page).OrderBy(r => r.EntityName)
                .Select((r, i) => (ViewPageData)new SilverlightPortalPage() { ViewPageName = r.EntityName, ConfigurationStorageID = r.ComponentRegistrationId, IsDefault = true, Order = i,
                    DisplayType = (DisplayType[])Enum.GetValues(typeof(DisplayType)) }).ToArray();
            // DefaultPageName is the first page by name, or null when there are none. FolderData
            // starts with EntityName, EntityDescription and FullPath, then lists the values stored
            // by CommitAdditionalFolderData in name order.
            return new FolderViewData() { FolderID = folder.FolderID, FolderName = folder.EntityName, ShowInTree = folder.ShowInTree, Parents = parents.ToArray(),
                Pages = pages, DefaultPageName = pages.Select(p => p.ViewPageName).FirstOrDefault(),
                FolderData = new[] { new DataPair("EntityName", folder.EntityName), new DataPair("EntityDescription", folder.EntityDescription), new DataPair("FullPath", folder.FullPath) }
                    .Concat(StoredFolderData(folderId)).ToArray() };
        }

        /// <summary>The folders whose path starts with the given one ('/' or '\\' separated, any case).</summary>
        [RegisterUser]
        public SubFolderData[] GetFoldersByPath(AbstractUserContext userContext, string path)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // Backslashes become slashes and the ends are trimmed, so \A\B\ gives prefix A/B. The
            // test is a plain case-insensitive prefix, so A/B also matches A/BC, and an empty path
            // matches every folder that has a path. All folders are fetched and filtered in
            // memory.
            string prefix = (path ?? "").Replace('\\', '/').Trim('/');
            return folders.Fetch(false, true).Where(f => f.FullPath != null && f.FullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => f.FullPath).Select(f => new SubFolderData() { FolderId = f.FolderID, FolderDisplayName = f.FullPath }).ToArray();
        }

        /// <summary>The stored entities (their header rows) that match every given criterion.</summary>
        [RegisterUser]
        public EntityHeaderData[] SearchEntities(AbstractUserContext userContext, string textToSearch, EntityTypeInfo[] entityTypes, bool excludeHidden, bool searchDescription,
            DateTime? olderThan, DateTime? newerThan, bool createdByMe, bool lastUpdatedByMe, DateTime? updatedWithinDays, DateTime? notUpdatedWithinDays, string[] tags, string rootFolderId, FolderSearchType? folderSearchType)
        {
            // createdByMe and lastUpdatedByMe compare this account id with CreatedBy and
            // ModifiedBy.
            string accountId = AccountService.Instance.GetCurrentAccountID(userContext);
            string text = textToSearch ?? "";
            // A root id that names no folder is ignored, and the search then covers all folders.
            Folder root = rootFolderId == null ? null : folders.Fetch(rootFolderId);
            // The subtree is the root itself plus every folder whose FullPath starts with the
            // root's path followed by '/', so A takes in A/B but not AB.
            string[] rootFolderIds = root == null ? null : folders.Fetch(false, true).Where(f => f.FolderID == root.FolderID || (f.FullPath ?? "").StartsWith(root.FullPath + "/")).Select(f => f.FolderID).ToArray();
            // A type matches by its full or its short name; an empty list means any type.
            string[] typeNames = (entityTypes ?? new EntityTypeInfo[0]).Select(t => t.EntityTypeName).ToArray();
            ORM<Tagging.EntityTag> tagOrm = new ORM<Tagging.EntityTag>();
            // All header rows are fetched and filtered in memory. The text must be a
            // case-insensitive substring of the name, or of the description when searchDescription
            // is set, and an empty text matches every row. Null dates and cleared flags drop their
            // criterion. updatedWithinDays and notUpdatedWithinDays are dates compared with
            // ModifiedDate. A row must carry every tag given, at the cost of one tag query per tag
            // per row.
            return new ORM<EntityHeaderData>().Fetch(false, true).Where(e =>
                ((e.EntityName ?? "").IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0 || (searchDescription && (e.EntityDescription ?? "").IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0))
                && (typeNames.Length == 0 || typeNames.Contains(e.TypeName) || typeNames.Contains(e.ShortTypeName))
                && (!excludeHidden || !e.Hidden)
                && (olderThan == null || e.CreatedOnDate < olderThan) && (newerThan == null || e.CreatedOnDate > newerThan)
                && (!createdByMe || e.CreatedBy == accountId) && (!lastUpdatedByMe || e.ModifiedBy == accountId)
                && (updatedWithinDays == null || e.ModifiedDate >= updatedWithinDays) && (notUpdatedWithinDays == null || e.ModifiedDate < notUpdatedWithinDays)
                && (rootFolderIds == null || rootFolderIds.Contains(e.FolderID))
                && (tags == null || tags.Length == 0 || tags.All(t => tagOrm.Fetch(new WhereCondition[] { new FieldWhereCondition("entity_id", QueryMatchType.Equals, e.Id), new FieldWhereCondition("tag", QueryMatchType.Equals, t) }, false, true).Length > 0)))
                .OrderBy(e => e.EntityName).ToArray();
        }

        /// <summary>READ on the public folder and the folders below it, and on an account's home folder for that account.</summary>
        public FolderPermission GetAccountEffectivePermission(AbstractUserContext userContext, string folderId, string accountId)
        {
            // An unknown folder has no permission. The public folder is the stored folder whose id
            // is the name of SystemFolder.PublicFolder; that folder and every folder whose
            // FullPath lies below it grant READ to every account, so with a public path P, both P
            // and P/X qualify.
            Folder folder = folders.Fetch(folderId);
            if (folder == null) return FolderPermission.NONE;
            Folder publicFolder = folders.Fetch(SystemFolder.PublicFolder.ToString());
            bool isPublic = publicFolder != null && (folder.FullPath == publicFolder.FullPath || folder.FullPath.StartsWith(publicFolder.FullPath + "/"));
            // A null account id matches no home folder, so only the public rule applies.
            Account account = accountId == null ? null : new ORM<Account>().Fetch(accountId);
            bool isHome = account != null && account.HomeFolderID == folderId;
            return isPublic || isHome ? FolderPermission.READ : FolderPermission.NONE;
        }

        /// <summary>The actions stored for the entity's type, then those offered on any entity (the global actions), of the
        /// given types (All, the default: every kind); on a folder, those its behaviour (FolderBehaviorType, else the default) makes of them.</summary>
        [RegisterUser]
        public BaseActionType[] GetActionsForAnyEntity(AbstractUserContext userContext, EntityActionType[] types, string entityTypeName, string entityId)
        {
            // A null types array, or one containing All, selects every action type.
            bool all = types == null || types.Contains(EntityActionType.All);
            // The entity type's stored actions come first, ordered by category and then name. The
            // global actions follow in the order CommonActionService returns them, rebuilt as
            // plain BaseActionType objects with only their header fields copied.
            BaseActionType[] actions = new ORM<EntityTypeAction>().Fetch(new WhereCondition[] { new FieldWhereCondition("entity_type_name", QueryMatchType.Equals, entityTypeName) }, false, true)
                .Where(a => all || types.Contains(a.ActionType)).OrderBy(a => a.Category).ThenBy(a => a.Name).Select(a => a.ToAction())
                .Concat(CommonActionService.Instance.GetGlobalActionHeaders(userContext, types)
                .Select(h => new BaseActionType() { ActionUniqueName = h.ActionUniqueName, Name = h.Name, Category = h.Category, HT = h.HT })).ToArray();
            // The folder is looked up only when the type name is this Folder type and an id is
            // given. Its FolderBehaviorType names the DefaultFolderBehavior class that may reshape
            // the list, and DefaultFolderBehavior itself is used when InstantiateFromString gives
            // null.
            Folder folder = entityTypeName == typeof(Folder).FullName && entityId != null ? folders.Fetch(entityId) : null;
            if (folder == null) return actions;
            return (TypeUtilities.InstantiateFromString<DefaultFolderBehavior>(folder.FolderBehaviorType) ?? new DefaultFolderBehavior()).GetFolderActions(folder, actions, types);
        }

        /// <summary>Stores the folder (a new one gets an id); its full path follows its parent's.</summary>
        public void Save(AbstractUserContext userContext, Folder folder)
        {
            // A null or empty id gets a new GUID; a set id makes Store write over the folder with
            // that id.
            if (string.IsNullOrEmpty(folder.FolderID)) folder.FolderID = Guid.NewGuid().ToString();
            folders.Store(folder);
        }

        public Folder GetByID(AbstractUserContext userContext, string folderId)
        {
            // Gives null for an unknown id; otherwise HasSubFolders is filled before the folder is
            // returned.
            return WithSubFolderFlag(folders.Fetch(folderId));
        }

        public Folder[] GetSubFolders(AbstractUserContext userContext, string folderId)
        {
            // Unlike GetChildren, this also returns folders hidden from the tree, and an empty id
            // counts as the root just as null does.
            WhereCondition parent = string.IsNullOrEmpty(folderId)
                ? new FieldWhereCondition("entity_folder_id", QueryMatchType.IsNull, null)
                : new FieldWhereCondition("entity_folder_id", QueryMatchType.Equals, folderId);
            return folders.Fetch(new[] { parent }, false, true);
        }

        public Folder GetFolderByPath(AbstractUserContext userContext, string path)
        {
            Folder folder = null;
            // Walks down from the root one name at a time, matching names exactly and taking the
            // first folder with each name. A missing name at any level gives null, as does a path
            // made only of slashes, and path must not be null.
            foreach (string name in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                folder = GetSubFolders(userContext, folder?.FolderID).FirstOrDefault(f => f.EntityName == name);
                if (folder == null) return null;
            }
            return folder;
        }

        public void DeleteFolder(AbstractUserContext userContext, string folderId, bool deleteEntities)
        {
            // Subfolders are deleted before their parent, depth first, so no stored folder is left
            // pointing at a deleted parent.
            foreach (Folder sub in GetSubFolders(userContext, folderId))
                DeleteFolder(userContext, sub.FolderID, deleteEntities);
            Folder folder = folders.Fetch(folderId);
            if (folder != null) folders.Delete(folder);
        }

        /// <summary>Makes the folder unless it exists; its full path follows its parent's.</summary>
        public Folder EnsureFolder(string folderId, string name, string parentFolderId)
        {
            // A stored folder with this id is returned as it is, even when its name or parent
            // differs from the arguments.
            Folder folder = folders.Fetch(folderId);
            if (folder != null) return folder;
            folder = new Folder() { FolderID = folderId, EntityName = name, EntityFolderID = parentFolderId };
            folders.Store(folder);
            return folder;
        }

        [RegisterUser]
        public EntityDescriptionAndActions GetDescriptionAndActionsForAnyEntity(AbstractUserContext userContext, EntityActionType[] types, string entityTypeName, string entityId)
        {
            // ActionHeaders holds the same action objects viewed as ActionHeader. Description is
            // null when neither a header row nor a folder has the id.
            BaseActionType[] actions = GetActionsForAnyEntity(userContext, types, entityTypeName, entityId);
            EntityHeaderData entity = GetEntityByID(userContext, entityId);
            return new EntityDescriptionAndActions() { Actions = actions, ActionHeaders = actions.Cast<ActionHeader>().ToArray(), Description = entity == null ? null : entity.EntityDescription };
        }

        /// <summary>The group actions (those that run on several entities) the given entities offer, each with the entities that offer it.</summary>
        [RegisterUser]
        public GroupAction[] GetGroupActionsForEntities(AbstractUserContext userContext, EntityActionType[] types, EntityTypeAndId[] entities)
        {
            // Groups are keyed by action unique name, in the order they are first seen, and each
            // entity is added once for every time the action is listed for it. Actions whose
            // strategy is NotGroupAction are skipped, and each entity costs one full
            // GetActionsForAnyEntity call.
            List<GroupAction> groups = new List<GroupAction>();
            foreach (EntityTypeAndId entity in entities ?? new EntityTypeAndId[0])
                foreach (BaseActionType action in GetActionsForAnyEntity(userContext, types, entity.EntityTypeName, entity.EntityId).Where(a => a.GroupActionStrategyType != GroupActionStrategyType.NotGroupAction))
                {
                    GroupAction group = groups.FirstOrDefault(g => g.Action.ActionUniqueName == action.ActionUniqueName);
                    if (group == null)
                        groups.Add(group = new GroupAction() { Name = action.Name, Action = action, Entities = new EntityTypeAndId[0] });
                    group.Entities = group.Entities.Concat(new[] { entity }).ToArray();
                }
            return groups.ToArray();
        }

        [RegisterUser]
        public BaseActionType GetActionByUniqueName(AbstractUserContext userContext, string actionUniqueName)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // Looks the action up by its unique name as the key; an unknown name gives null.
            EntityTypeAction action = new ORM<EntityTypeAction>().Fetch(actionUniqueName);
            return action == null ? null : action.ToAction();
        }

        /// <summary>The entity's header row; a folder's is made from the folder.</summary>
        [RegisterUser]
        public EntityHeaderData GetEntityByID(AbstractUserContext userContext, string entityId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // Header rows are tried first; only when there is none is the id tried as a folder,
            // which yields a header carrying the Folder type's full and short names. The result is
            // null when neither exists.
            EntityHeaderData entity = new ORM<EntityHeaderData>().Fetch(entityId);
            Folder folder = entity == null ? folders.Fetch(entityId) : null;
            if (folder != null)
                entity = new EntityHeaderData() { Id = folder.FolderID, EntityName = folder.EntityName, FolderID = folder.EntityFolderID, TypeName = typeof(Folder).FullName, ShortTypeName = typeof(Folder).Name };
            return entity;
        }

        /// <summary>The folder's parents, nearest first.</summary>
        [RegisterUser]
        public ParentFolderData[] GetParentFolders(AbstractUserContext userContext, string folderId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            List<ParentFolderData> parents = new List<ParentFolderData>();
            // An unknown folder or a root folder gives an empty array.
            Folder folder = folders.Fetch(folderId);
            for (Folder parent = folder == null || folder.EntityFolderID == null ? null : folders.Fetch(folder.EntityFolderID); parent != null;
                parent = parent.EntityFolderID == null ? null : folders.Fetch(parent.EntityFolderID))
                parents.Add(new ParentFolderData() { FolderId = parent.FolderID, FolderName = parent.EntityName, FolderDisplayName = parent.EntityName, ShowInTree = parent.ShowInTree });
            return parents.ToArray();
        }

        /// <summary>The user's root folders (as GetMyRootFoldersForTree lists them).</summary>
        [RegisterUser]
        public Folder[] GetMyRootFolders(AbstractUserContext userContext)
        {
            // Fetches each listed folder again as a full Folder, one query per root folder.
            return GetMyRootFoldersForTree(userContext).Select(f => folders.Fetch(f.FolderID)).ToArray();
        }

        /// <summary>The id of the system folder; null for the root, which is the folders without a parent.</summary>
        [RegisterUser]
        public string GetSystemFolderID(AbstractUserContext userContext, SystemFolder systemFolder)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // System folders are stored under the enum member's name as their id, so this returns
            // that name when such a folder is stored, and null otherwise.
            Folder folder = folders.Fetch(systemFolder.ToString());
            return folder == null ? null : folder.FolderID;
        }

        /// <summary>The id of the folder at <paramref name="path"/> ("A/B") under the folder <paramref name="rootFolderId"/>; each missing folder is made with the behaviour given.</summary>
        public static string CreateSubPath(AbstractUserContext userContext, string rootFolderId, string path, string folderBehaviorType)
        {
            // Empty parts are skipped, so A//B/ is treated as A/B, and a null or empty path
            // returns rootFolderId. A null root starts from the parentless folders, since
            // GetSubFolders treats it as the root.
            string folderId = rootFolderId;
            foreach (string name in (path ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Folder folder = Instance.GetSubFolders(userContext, folderId).FirstOrDefault(f => f.EntityName == name);
                if (folder == null)
                {
                    // Only a newly made folder gets folderBehaviorType; existing ones keep theirs.
                    // Save keeps this GUID as the folder's id.
                    folder = new Folder(Guid.NewGuid().ToString(), name, folderId) { FolderBehaviorType = folderBehaviorType };
                    Instance.Save(userContext, folder);
                }
                folderId = folder.FolderID;
            }
            return folderId;
        }
    

        /// <summary>The folder with HasSubFolders set (folders shown in the tree below it).</summary>
        private Folder WithSubFolderFlag(Folder folder)
        {
            // Sets the flag on the object it is given and returns that same object.
            if (folder != null) folder.HasSubFolders = GetChildren(folder.FolderID).Length > 0;
            return folder;
        }

        /// <summary>Whether the entity is of one of the types (any type when none is given).</summary>
        private static bool OfTypes(EntityHeaderData entity, EntityTypeInfo[] types)
        {
            // Matches by full or short type name, in the same way SearchEntities does.
            return types == null || types.Length == 0 || types.Any(t => t.EntityTypeName == entity.TypeName || t.EntityTypeName == entity.ShortTypeName);
        }

        /// <summary>The entities of the types below the root folder whose name holds the text and that pass the filters.</summary>
        [RegisterUser]
        public EntityHeaderData[] SearchEntitiesWithFilters(AbstractUserContext userContext, EntityTypeInfo[] types, string rootFolderId, string searchString, string[] filters)
        {
            // Leaves hidden entities out and does not search descriptions; each entity found then
            // costs one tag query per filter.
            return SearchEntities(userContext, searchString, types, true, false, null, null, false, false, null, null, null, rootFolderId, null)
                .Where(e => FilterEntity(userContext, e.Id, filters)).ToArray();
        }

        [RegisterUser]
        public Folder[] GetRootFoldersWithFilters(AbstractUserContext userContext, EntityTypeInfo[] types, string[] filters)
        {
            // Returns the same folders as GetMyRootFolders, each with HasSubFolders filled.
            return GetMyRootFolders(userContext).Select(WithSubFolderFlag).ToArray();
        }

        [RegisterUser]
        public Folder[] GetSubFoldersWithFilters(AbstractUserContext userContext, EntityTypeInfo[] types, string folderId, string[] filters)
        {
            // Returns the folder's tree children by name, each with HasSubFolders filled; a null
            // folderId lists the root folders, the home folder included.
            return GetChildren(folderId).OrderBy(f => f.EntityName).Select(WithSubFolderFlag).ToArray();
        }

        /// <summary>The entities of the types in the folder that pass the filters.</summary>
        [RegisterUser]
        public EntityHeaderData[] GetEntitiesWithFilters(AbstractUserContext userContext, EntityTypeInfo[] types, string folderId, string[] filters)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // Reads the folder's header rows; types match by full or short name, and each filter
            // must be a tag on the entity.
            return new ORM<EntityHeaderData>().Fetch(new WhereCondition[] { new FieldWhereCondition("entity_folder_id", QueryMatchType.Equals, folderId) }, false, true)
                .Where(e => OfTypes(e, types) && FilterEntity(userContext, e.Id, filters)).OrderBy(e => e.EntityName).ToArray();
        }

        /// <summary>The filters are tags: an entity passes when it carries every one.</summary>
        public bool FilterEntity(AbstractUserContext userContext, string entityId, string[] filters)
        {
            ORM<Tagging.EntityTag> tagOrm = new ORM<Tagging.EntityTag>();
            // A null filter list passes every entity, and so does an empty one, since All is true
            // when there are no items; each tag costs one query.
            return filters == null || filters.All(t => tagOrm.Fetch(new WhereCondition[] { new FieldWhereCondition("entity_id", QueryMatchType.Equals, entityId), new FieldWhereCondition("tag", QueryMatchType.Equals, t) }, false, true).Length > 0);
        }

        /// <summary>The user's favorites whose entity is of the types and passes the filters.</summary>
        [RegisterUser]
        public FavoriteReturn[] GetMyFavoriteEntities(AbstractUserContext userContext, EntityTypeInfo[] types, string[] filters)
        {
            // Favorites are the account's FavoriteReturn rows. Each row's ReferenceId is fetched
            // as a header row, and favorites whose entity no longer exists are left out.
            string accountId = AccountService.Instance.GetCurrentAccountID(userContext);
            ORM<EntityHeaderData> entities = new ORM<EntityHeaderData>();
            return new ORM<FavoriteReturn>().Fetch(new WhereCondition[] { new FieldWhereCondition("account_id", QueryMatchType.Equals, accountId) }, false, true)
                .Where(f => { EntityHeaderData e = entities.Fetch(f.ReferenceId); return e != null && OfTypes(e, types) && FilterEntity(userContext, e.Id, filters); }).ToArray();
        }

        /// <summary>The folders whose name matches the text.</summary>
        [RegisterUser]
        public Folder[] Search(AbstractUserContext userContext, string searchString, QueryMatchType matchType)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // The match type is applied to the name as given, so Equals means an exact name; a
            // null text searches with an empty string.
            return folders.Fetch(new WhereCondition[] { new FieldWhereCondition("entity_name", matchType, searchString ?? "") }, false, true).OrderBy(f => f.EntityName).ToArray();
        }

        /// <summary>The entities of the folder, each with the stored entity of its type when the summary names that type as known (the portal
        /// reads those), else with its header row; an assignment also says whom it is assigned to.</summary>
        [RegisterUser]
        public FolderEntitySummaryData[] GetFolderEntitySummaries(AbstractUserContext userContext, string folderId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // Each header row's type is resolved by its full name. For one of summaryKnownTypes
            // the full entity is fetched through DynamicORM; otherwise the header row itself is
            // sent, so types not in that list still appear. AssignedTo is filled only for
            // Assignment entities.
            return new ORM<EntityHeaderData>().Fetch(new WhereCondition[] { new FieldWhereCondition("entity_folder_id", QueryMatchType.Equals, folderId) }, false, true).Select(e =>
            {
                Type type = TypeUtilities.FindTypeByFullName(e.TypeName);
                object entity = type != null && summaryKnownTypes.Contains(type) ? new DynamicORM().Fetch(type, e.Id, false, true) : e;
                return new FolderEntitySummaryData() { EntityFullTypeName = e.TypeName, EntityShortTypeName = e.ShortTypeName, EntityData = new DataPair(e.EntityName, entity), AssignedTo = (entity as Assignments.Assignment)?.AllAssignments };
            }).ToArray();
        }

        /// <summary>Stores the folder's additional data: EntityName and EntityDescription on the folder, the other values by name as text.</summary>
        [RegisterUser]
        public void CommitAdditionalFolderData(AbstractUserContext userContext, string folderId, DataPair[] data)
        {
            AccountService.Instance.CheckUserContext(userContext);
            Folder folder = folders.Fetch(folderId);
            // Unlike the lookup methods, this throws on a missing folder, with the id set on the
            // exception.
            if (folder == null) throw new FolderNotFoundException("no folder " + folderId) { FolderID = folderId };
            ORM<FolderDataValue> values = new ORM<FolderDataValue>();
            foreach (DataPair pair in data ?? new DataPair[0])
            {
                // EntityName and EntityDescription change the folder itself, FullPath is ignored,
                // and every other pair is stored as text under the id folderId/Name, so sending a
                // name again writes over its earlier value. The folder is stored even when no pair
                // changed it.
                if (pair.Name == "EntityName") folder.EntityName = Convert.ToString(pair.OutputValue);
                else if (pair.Name == "EntityDescription") folder.EntityDescription = Convert.ToString(pair.OutputValue);
                else if (pair.Name != "FullPath") values.Store(new FolderDataValue() { Id = folderId + "/" + pair.Name, FolderId = folderId, Name = pair.Name, Value = Convert.ToString(pair.OutputValue) });
            }
            folders.Store(folder);
        }

        /// <summary>The folder's stored additional data values.</summary>
        private static DataPair[] StoredFolderData(string folderId)
        {
            // Values come back as text, ordered by name.
            return new ORM<FolderDataValue>().Fetch(new WhereCondition[] { new FieldWhereCondition("folder_id", QueryMatchType.Equals, folderId) }, false, true)
                .OrderBy(v => v.Name).Select(v => new DataPair(v.Name, v.Value)).ToArray();
        }

        /// <summary>The entity's header row; without one, it is made from the stored entity of the type named (its name, description and folder).</summary>
        private EntityHeaderData HeaderOf(AbstractUserContext userContext, string entityId, string typeName)
        {
            // A header row, or a folder, takes precedence. Only when there is neither, and a type
            // name is given, is the typed entity fetched and its EntityName, EntityDescription and
            // EntityFolderID members read through DynamicORM.Member. The result is null when
            // nothing is found.
            EntityHeaderData header = GetEntityByID(userContext, entityId);
            Type type = header != null || string.IsNullOrEmpty(typeName) ? null : TypeUtilities.FindTypeByFullName(typeName);
            object entity = type == null ? null : new DynamicORM().Fetch(type, entityId, false, true);
            if (entity == null) return header;
            return new EntityHeaderData() { Id = entityId, TypeName = type.FullName, ShortTypeName = type.Name, EntityName = DynamicORM.Member(entity, "EntityName") as string,
                EntityDescription = DynamicORM.Member(entity, "EntityDescription") as string, FolderID = DynamicORM.Member(entity, "EntityFolderID") as string };
        }

        /// <summary>The entities tagged with the tag.</summary>
        [RegisterUser]
        public EntityHeaderData[] GetTaggedEntities(AbstractUserContext userContext, string tagName)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // Entities tagged more than once appear once, with the first header kept; tags whose
            // entity is gone are dropped.
            return new ORM<Tagging.EntityTag>().Fetch(new WhereCondition[] { new FieldWhereCondition("tag", QueryMatchType.Equals, tagName) }, false, true)
                .Select(t => HeaderOf(userContext, t.EntityId, t.EntityTypeName)).Where(h => h != null).GroupBy(h => h.Id).Select(g => g.First()).ToArray();
        }

        /// <summary>At most count entities of the types in the folder: those stored of each type (its ExtensionTypeName when given) whose
        /// table has an entity_folder_id column.</summary>
        [RegisterUser]
        public EntitySearchReturn GetEntitiesForFolder(AbstractUserContext userContext, string folderId, EntityTypeInfo[] types, int count)
        {
            AccountService.Instance.CheckUserContext(userContext);
            List<EntityIdentifier> found = new List<EntityIdentifier>();
            foreach (EntityTypeInfo typeInfo in types ?? new EntityTypeInfo[0])
            {
                // When ExtensionTypeName is set, it replaces EntityTypeName for finding the type.
                Type type = TypeUtilities.FindTypeByFullName(string.IsNullOrEmpty(typeInfo.ExtensionTypeName) ? typeInfo.EntityTypeName : typeInfo.ExtensionTypeName);
                ORMTypeInfo info = type == null ? null : ORMTypeInfo.Get(type, false);
                // Types that cannot be found, that have no ORM key, or whose table lacks an
                // entity_folder_id column are skipped.
                if (info == null || info.Key == null || !info.Columns.Any(c => c.Name == "entity_folder_id")) continue;
                // Each id is the entity's key value turned into text, and the name is read through
                // DynamicORM.Member.
                found.AddRange(new DynamicORM().Fetch(type, new WhereCondition[] { new FieldWhereCondition("entity_folder_id", QueryMatchType.Equals, folderId) }, false, true)
                    .Select(e => new EntityIdentifier() { Id = Convert.ToString(info.Key.GetValue(e)), Name = DynamicORM.Member(e, "EntityName") as string }));
            }
            // Every type is fetched in full before the count is applied, and entities stay in the
            // order their types were given; a count of zero or less gives no entities.
            return new EntitySearchReturn() { EntityIdentifiers = found.Take(count).ToArray() };
        }
    }
}
