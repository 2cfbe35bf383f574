/*
 * Builds the node lists for a per-user entity picker tree and gives label and edit-permission
 * lookups for picked values. InitializeElementRegistrationHelper or GetFolders stores an
 * EntityPickerDataLoader and a folder visibility mode in UserSpecificCache, and almost every other
 * member reads them back through dataLoader, so one of those two must have run for the current
 * user first. GetFolders with an empty folder id returns the top level, gated by
 * settings.ShowFolders: pseudo nodes (Picked, Recent, Favorites, [All Folders]) and the loader's
 * Parent, Current, Root and Shared folders. With a folder id it returns that folder's subfolders
 * followed by its pickable entities. IncludeEntity and IncludeFolder apply the loader's visibility
 * settings to both lists.
 */
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using ZalvoVia.Security;
using TorveNor;
using TorveNor.Data.ORMapper;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities;

using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalvoVia.Mvc.Host.Helpers
{
    public static class ElementRegistrationHelper
    {
        /// <summary>
        /// One static client shared by every user and request, unlike the loader and visibility
        /// mode, which are cached per user.
        /// </summary>
        private static FolderServiceClient folderService = new FolderServiceClient();
        // The picker's loader and folder visibility are the current user's (UserSpecificCache), not shared by all users.
        public static EntityPickerDataLoader dataLoader
        {
            // The `as` cast gives null when the cached value is missing or has another type, and
            // members that use dataLoader then fail on that null.
            get { return UserSpecificCache.GetValue("ENTITY_PICKER_DATA_LOADER") as EntityPickerDataLoader; }
            set { UserSpecificCache.Store("ENTITY_PICKER_DATA_LOADER", value); }
        }
        /// <summary>
        /// These pseudo folder ids are matched in the switches of GetSubFolders, GetPickableItems
        /// and GetFolderTreePickableItems, which route them to loader lists or to the root folder
        /// query instead of a folder lookup by id.
        /// </summary>
        public const string ALL_FOLDERS_ID = "ALL_FOLDERS_FFEEDCD7-6D9A-45A2-B288-D956F90E01EC";
        public const string RECENT_FOLDER_ID = "RECENTS_FOLDER_ACF4DB50-7CA6-4122-85D4-C434095C425F";
        public const string FAVORITES_FOLDER_ID = "FAVORITES_FOLDER_1E3BB419-730B-4475-AB8D-D3A4F14D58C1";

        /// <summary>
        /// Display names for the pseudo nodes that LoadRootNodes, AddRecentItemsNode and
        /// AddFavoritesNode create.
        /// </summary>
        private const string ALL_FOLDERS_NAME = "[All Folders]";
        private const string FAVORITES_FOLDER_NAME = "[Favorites]";
        private const string RECENT_FOLDER_NAME = "[Recent]";
        public static PickerFolderVisibility currentDisplayType
        {
            // Casting to the nullable enum gives null when nothing is stored, and the `??` then
            // falls back to All.
            get { return UserSpecificCache.GetValue("PICKER_FOLDER_VISIBILITY") as PickerFolderVisibility? ?? PickerFolderVisibility.All; }
            set { UserSpecificCache.Store("PICKER_FOLDER_VISIBILITY", value); }
        }

        /// <summary>
        /// The list is filtered and sorted again on every read, so HasFavorites and
        /// GetTheNoteForFavoriteFolders each do that work. It is null when the loader's own list is
        /// null.
        /// </summary>
        public static EntityHeaderData[] FavoriteItems
        {
            get
            {
                return NormalizeEntityHeaders(dataLoader.FavoriteItems);
            }
        }
        public static EntityHeaderData[] RecentPickedItems
        {
            get
            {
                return NormalizeEntityHeaders(dataLoader.RecentItems);
            }
        }
       /// <summary>
       /// This is the loader's context, while GetLabelFromValue, CheckCanEdit and
       /// CheckEntityHeaders read ContextHolder's current user context.
       /// </summary>
       private static AbstractUserContext UserContext
        {
            get
            {
                return dataLoader.UserContext;
            }
        }

        /// <summary>
        /// Turns a stored property value into display text. For example, null and "" both give "",
        /// an id that resolves to no entity gives "[not found]", and a non-string such as 42 gives
        /// "42".
        /// </summary>
        public static string GetLabelFromValue(object value)
        {
            // value is null
            if (value == null)
                return string.Empty;

            // value is string / entityId
            if(value is string)
            {
                // entityId is empty
                if ((string) value == string.Empty)
                    return string.Empty;

                // Uses the shared static client rather than the loader, so this branch does not
                // need the picker to be initialized.
                var entity = folderService.GetEntityByID(ContextHolder.GetCurrentUserContext(), (string) value);

                if (entity == null)
                    return "[not found]";

                return entity.EntityName;
            }

            // value is something else (primitive probably)
            return value.ToString();
        }


        // Validation
        public static bool CheckCanEdit(string entityId)
        {
            // Reads the configuration storage record for the entity to find its folder. It then
            // gets the current account's effective permission on that folder and returns true only
            // when the bit with value 8 is set. For example, a permission value of 12 (8|4) gives
            // true and 7 gives false.
            string accountId = UserSpecificCache.GetCurrentAccount().AccountID;
            var configStorage = new ConfigurationStorageServiceClient();
            var er = configStorage.GetByID(ContextHolder.GetCurrentUserContext(), entityId);
            var folder = new FolderServiceClient();
            FolderPermission permission = folder.GetAccountEffectivePermission(ContextHolder.GetCurrentUserContext(), er.EntityFolderID, accountId);
            return 8 == (8 & ((int)permission));
        }

        // Validation
        public static bool CheckCanCreate(string entityId)
        {
            return true;
        }
        /// <summary>
        /// The current folder id is written into the caller's settings object before that object is
        /// passed to the new loader. The cached visibility mode is taken from
        /// settings.FolderVisibility.
        /// </summary>
        public static void InitializeElementRegistrationHelper(
            string currentfolderid,
            EntityTypeInfo[] types,
            string[] searchFilter,
            EntityPickerSettings settings)
        {
            currentDisplayType = settings.FolderVisibility;
            settings.CurrentFolderId = currentfolderid;
            dataLoader = new EntityPickerDataLoader(types, searchFilter, settings);
        }


        public static void SetFolderVisibility( PickerFolderVisibility folderVisibility)
        {
            currentDisplayType = folderVisibility;
        }

        /// <summary>
        /// Rebuilds the loader on every call. Before doing so it replaces settings.FolderVisibility
        /// with the cached mode, so a choice made through SetFolderVisibility outlives the value
        /// the caller passes in.
        /// </summary>
        public static FolderInfoData[] GetFolders(
            string folderId,
            string currentfolderid,
            EntityTypeInfo[] types,
            string[] searchFilter,
            EntityPickerSettings settings)
        {
            NavigationHelper.CurrentFolderId = currentfolderid;
            // A null or empty folder id asks for the top level; any other id, including the pseudo
            // ids, asks for that folder's contents.
            bool isRoot = String.IsNullOrEmpty(folderId);
            settings.FolderVisibility = currentDisplayType;

            settings.CurrentFolderId = currentfolderid;
            dataLoader = new EntityPickerDataLoader(types, searchFilter, settings);
            return LoadRootNodes(folderId, types, searchFilter, settings, isRoot).ToArray();
        }

        /// <summary>
        /// The two branches build different lists. The top level holds only pseudo and anchor
        /// folder nodes. A folder level holds visible subfolders first, each sorted by name by
        /// GetSubFolders, then the visible entities.
        /// </summary>
        public static List<FolderInfoData> LoadRootNodes(string folderId, EntityTypeInfo[] types, string[] searchFilter, EntityPickerSettings settings, bool isRoot)
        {
            List<FolderInfoData> folderList = new List<FolderInfoData>();

            // Node order: Picked, Recent, Favorites, Parent, Current, Root, Shared, [All Folders]
            if (isRoot)
            {
                // add Picked
                if (!string.IsNullOrEmpty(dataLoader.Settings.PickedEntityId))
                {
                    // Returns null when the picked entity cannot be fetched or IncludeEntity
                    // rejects it, so no node is added.
                    var picked = AddPickedItemNode(settings.PickedEntityId);
                    if (picked != null)
                        folderList.Add(picked);
                }

                // add Recent
                if (dataLoader.Settings.ShowFolders.HasFlag(TorveNor.Design.Properties.Attributes.PickerFolders.RECENT))
                {
                    // only add if there are some Recent items
                    if (HasRecents(types, searchFilter))
                    {
                        folderList.Add(ElementRegistrationHelper.AddRecentItemsNode(dataLoader.Settings.ExpandFolders));
                    }
                }

                // add Favorites
                if (dataLoader.Settings.ShowFolders.HasFlag(TorveNor.Design.Properties.Attributes.PickerFolders.FAVORITES))
                {
                    if (HasFavorites(types, searchFilter))
                    {
                        folderList.Add(ElementRegistrationHelper.AddFavoritesNode(dataLoader.Settings.ExpandFolders));
                    }
                }

                // add Parent
                if (dataLoader.Settings.ShowFolders.HasFlag(PickerFolders.PARENT))
                {
                    // Each anchor helper returns null when the loader has no such folder or
                    // IncludeFolder rejects it, and that node is skipped.
                    var parentNode = ElementRegistrationHelper.AddParentFolderNode();
                    if (parentNode != null)
                    {
                        folderList.Add(parentNode);
                    }
                }

                // add Current
                if (dataLoader.Settings.ShowFolders.HasFlag(PickerFolders.CURRENT)
                    && !string.IsNullOrWhiteSpace(dataLoader.Settings.CurrentFolderId))
                {
                    var currentNode = ElementRegistrationHelper.AddCurrentFolderNode();
                    if (currentNode != null)
                    {
                        folderList.Add(currentNode);
                    }
                }

                // add Root
                if (dataLoader.Settings.ShowFolders.HasFlag(TorveNor.Design.Properties.Attributes.PickerFolders.ROOT))
                {
                    var rootNode = ElementRegistrationHelper.AddRootFolderNode();
                    if (rootNode != null)
                    {
                        folderList.Add(rootNode);
                    }
                }

                // add Shared
                if (dataLoader.Settings.ShowFolders.HasFlag(TorveNor.Design.Properties.Attributes.PickerFolders.SHARED))
                {
                    var sharedNode = ElementRegistrationHelper.AddSharedFolderNode();
                    if (sharedNode != null)
                        folderList.Add(sharedNode);
                }

                // add [All Folders]
                if (dataLoader.Settings.ShowFolders.HasFlag(TorveNor.Design.Properties.Attributes.PickerFolders.ALL))
                {
                    // [All Folders] is always expandable. Expanding it lists root folders through
                    // GetSubFolders and no entities, because its pickable item lookups return
                    // null, which becomes an empty array.
                    folderList.Add(new FolderInfoData()
                    {
                        FolderId = ElementRegistrationHelper.ALL_FOLDERS_ID,
                        FolderName = ElementRegistrationHelper.ALL_FOLDERS_NAME,
                        IsFake = true,
                        IsExpanded = dataLoader.Settings.ExpandFolders.HasFlag(PickerFolders.ALL),
                        HasSubFolders = true
                    });
                }
            }

            // if not root full folder/object list for that folder
            else
            {
                // When any requested type is Folder itself, the picker picks folders. In that case
                // items come through the folder-model path and every item node is made expandable
                // below.
                var isFolderTypeEntity = types.Any(t => t.EntityTypeName == typeof(Folder).FullName);

                var subFolders = new Folder[0];
                // For the Recent and Favorites ids this gives an empty array, so those folders
                // show only entities.
                subFolders = ElementRegistrationHelper.GetSubFolders(folderId, types, searchFilter);
                if (subFolders != null && subFolders.Length > 0)
                {
                    foreach (Folder subFolder in subFolders)
                    {
                        // filter based on folder visibility/type
                        if (subFolder == null || !ElementRegistrationHelper.IncludeFolder(subFolder))
                        continue;

                        // Subfolders are marked expandable without checking whether they have
                        // children; expanding an empty one returns an empty list.
                        folderList.Add(new FolderInfoData()
                        {
                            FolderId = subFolder.FolderID,
                            FolderName = subFolder.EntityName,
                            HasSubFolders = true
                        });
                    }
                }

                var pickableItems = new EntityHeaderData[0];
                if (isFolderTypeEntity)
                {
                    // A null result from either lookup becomes an empty array, so the loop below
                    // simply runs zero times.
                    pickableItems = GetFolderTreePickableItems(UserContext, folderId, types, searchFilter)
                        ?? new EntityHeaderData[0];
                }
                else
                {
                    pickableItems = GetPickableItems(UserContext, folderId, types, searchFilter)
                        ?? new EntityHeaderData[0];
                }

                foreach (var entityHeader in pickableItems)
                {
                    // Recent and Favorites items have already passed IncludeEntity through
                    // NormalizeEntityHeaders, so for them this repeats the same check.
                    if (!ElementRegistrationHelper.IncludeEntity(entityHeader))
                        continue;

                    FolderInfoData info;

                    bool isFavorite = false;
                    string name = null;

                    // Favorites are matched by ReferenceId equal to the entity id. The search runs
                    // once per item, over the whole favorites array.
                    var favoriteEntity = dataLoader.FavoritesData.FirstOrDefault(fr => fr.ReferenceId == entityHeader.Id);
                    if(favoriteEntity != null)
                    {
                        isFavorite = true;
                        // A favorite's own name is shown only inside the Favorites folder. For
                        // example, an entity "Report A" saved as favorite "My report" shows as "My
                        // report" under [Favorites] and as "Report A" in its real folder.
                        name = folderId == FAVORITES_FOLDER_ID ? favoriteEntity.Name : null;
                    }

                    info = new FolderInfoData()
                    {
                        FolderId = entityHeader.Id,
                        EntityHeader = entityHeader,
                        IsFavourite = isFavorite,
                        FolderName = !string.IsNullOrEmpty(name) ? name : entityHeader.EntityName,
                        HasSubFolders = false
                    };

                    if (isFolderTypeEntity)
                    {
                        info.HasSubFolders = true;
                    }

                    folderList.Add(info);
                }
            }
            return folderList;
        }

        /// <summary>
        /// Builds the selected top node from the picked id in the loader's settings. Unlike the
        /// folder listing, it uses the favorite name whenever the entity is a favorite, giving for
        /// example "Picked: My report".
        /// </summary>
        public static FolderInfoData AddPickedItemNode(string entityId)
        {
           
            var entityHeader = dataLoader.FetchEntityHeader(dataLoader.Settings.PickedEntityId);
            if (entityHeader != null && IncludeEntity(entityHeader))
            {
                // there is a picked item to show
                bool isFavorite = false;
                var name = entityHeader.EntityName;

                var favoriteEntity = dataLoader.FavoritesData.FirstOrDefault(fr => fr.ReferenceId == entityHeader.Id);
                if (favoriteEntity != null)
                {
                    isFavorite = true;
                    name = favoriteEntity.Name;
                }

                return new FolderInfoData()
                {
                    EntityHeader = entityHeader,
                    FolderId = entityHeader.Id,
                    FolderName = string.Format("Picked: {0}", name),
                    HasSubFolders = false,
                    IsFavourite = isFavorite,
                    IsSelected = true
                };
            }
            return null;
           
        }

        /// <summary>
        /// Whether the node starts expanded comes from the loader's ExpandFolders RECENT flag.
        /// </summary>
        public static FolderInfoData AddRecentItemsNode(PickerFolders expandFolders)
        {
            return new FolderInfoData()
            {
                FolderId = ElementRegistrationHelper.RECENT_FOLDER_ID,
                FolderName = ElementRegistrationHelper.RECENT_FOLDER_NAME,
                IsFake = true,
                IsExpanded = dataLoader.Settings.ExpandFolders.HasFlag(PickerFolders.RECENT),
                HasSubFolders = true
            };
        }

        public static FolderInfoData AddFavoritesNode(PickerFolders expandFolders)
        {
            return new FolderInfoData()
            {
                FolderId = ElementRegistrationHelper.FAVORITES_FOLDER_ID,
                FolderName = ElementRegistrationHelper.FAVORITES_FOLDER_NAME,
                IsFake = true,
                IsExpanded = dataLoader.Settings.ExpandFolders.HasFlag(PickerFolders.FAVORITES),
                HasSubFolders = true
            };
        }

        /// <summary>
        /// Marked IsFake false, so expanding it sends the real folder id to the default branches of
        /// the folder and item lookups.
        /// </summary>
        public static FolderInfoData AddParentFolderNode()
        {
            if (dataLoader.ParentFolder != null && ElementRegistrationHelper.IncludeFolder(dataLoader.ParentFolder))
            {
                return new FolderInfoData()
                {
                    FolderId = dataLoader.ParentFolder.FolderID,
                    FolderName = string.Format("[Parent: {0}]", dataLoader.ParentFolder.EntityName),
                    IsFake = false,
                    IsExpanded = dataLoader.Settings.ExpandFolders.HasFlag(PickerFolders.PARENT),
                    HasSubFolders = dataLoader.ParentFolder.HasSubFolders
                };
            }
            return null;
        }

        public static FolderInfoData AddCurrentFolderNode()
        {
            if (dataLoader.CurrentFolder != null && ElementRegistrationHelper.IncludeFolder(dataLoader.CurrentFolder))
            {
                return new FolderInfoData()
                {
                    FolderId = dataLoader.CurrentFolder.FolderID,
                    FolderName = string.Format("[Current: {0}]", dataLoader.CurrentFolder.EntityName),
                    IsFake = false,
                    IsExpanded = dataLoader.Settings.ExpandFolders.HasFlag(PickerFolders.CURRENT),
                    HasSubFolders = dataLoader.CurrentFolder.HasSubFolders
                };
            }
            return null;
        }

        /// <summary>
        /// The root folder keeps its plain name, while the parent, current and shared nodes get a
        /// bracketed prefix.
        /// </summary>
        public static FolderInfoData AddRootFolderNode()
        {
            if (dataLoader.RootFolder != null && ElementRegistrationHelper.IncludeFolder(dataLoader.RootFolder))
            {
                return new FolderInfoData()
                {
                    FolderId = dataLoader.RootFolder.FolderID,
                    FolderName = dataLoader.RootFolder.EntityName,
                    IsFake = false,
                    IsExpanded = dataLoader.Settings.ExpandFolders.HasFlag(PickerFolders.ROOT),
                    HasSubFolders = dataLoader.RootFolder.HasSubFolders
                };
            }
            return null;
        }

        public static FolderInfoData AddSharedFolderNode()
        {
            if (dataLoader.SharedFolder != null && ElementRegistrationHelper.IncludeFolder(dataLoader.SharedFolder))
            {
                return new FolderInfoData()
                {
                    FolderId = dataLoader.SharedFolder.FolderID,
                    FolderName = string.Format("[Shared: {0}]", dataLoader.SharedFolder.EntityName),
                    IsFake = false,
                    IsExpanded = dataLoader.Settings.ExpandFolders.HasFlag(PickerFolders.SHARED),
                    HasSubFolders = dataLoader.SharedFolder.HasSubFolders
                };
            }
            return null;
        }

        /// <summary>
        /// Returns the loader's favorite records as stored, with no IncludeEntity filtering or
        /// sorting, unlike FavoriteItems.
        /// </summary>
        public static FavoriteReturn[] GetFavoritesData(EntityTypeInfo[] types, string[] filters)
        {
            return dataLoader.FavoritesData;
        }

        /// <summary>
        /// [All Folders] maps to the root folders and any other non-pseudo id maps to that folder's
        /// subfolders. Recent and Favorites leave the result null, which becomes empty. Folders
        /// with ShowInTree false are dropped and the rest are sorted by name.
        /// </summary>
        public static Folder[] GetSubFolders(string folderId, EntityTypeInfo[] types, string[] filters)
        {
            Folder[] valid = null;
            switch (folderId) {
                case ElementRegistrationHelper.ALL_FOLDERS_ID:
                    valid = ElementRegistrationHelper.folderService.GetRootFoldersWithFilters(UserContext, types, filters);
                    break;
                case ElementRegistrationHelper.RECENT_FOLDER_ID:
                    break;
                case ElementRegistrationHelper.FAVORITES_FOLDER_ID:
                    break;
                default:
                    valid = ElementRegistrationHelper.folderService.GetSubFoldersWithFilters(UserContext, types, folderId, filters);
                    break;
            }
            return (from f in valid ?? new Folder[0]
                    where f.ShowInTree
                    orderby f.EntityName
                    select f).ToArray<Folder>();
        }

        /// <summary>
        /// [All Folders] yields null, while Recent and Favorites come from the filtered loader
        /// lists. Any other id gets the loader's entities for that folder, filtered and sorted by
        /// name. Callers must handle the null result.
        /// </summary>
        public static EntityHeaderData[] GetPickableItems(AbstractUserContext userContext, string folderId, EntityTypeInfo[] types, string[] filters)
        {
            EntityHeaderData[] valid = null;
            switch (folderId)
            {
                case ElementRegistrationHelper.ALL_FOLDERS_ID:
                    break;
                case ElementRegistrationHelper.RECENT_FOLDER_ID:
                    valid = RecentPickedItems;
                    break;
                case ElementRegistrationHelper.FAVORITES_FOLDER_ID:
                    valid = FavoriteItems;
                    break;
                default:
                    
                    valid = NormalizeEntityHeaders(dataLoader.FetchEntities(folderId));
                    break;
            }

            return valid;
        }
        /// <summary>
        /// Same routing as GetPickableItems, but for a real folder it keeps only entities that
        /// resolve to folders that pass IncludeFolder.
        /// </summary>
        public static EntityHeaderData[] GetFolderTreePickableItems(AbstractUserContext userContext, string folderId, EntityTypeInfo[] types, string[] filters)
        {
            EntityHeaderData[] valid = null;
            switch (folderId)
            {
                case ElementRegistrationHelper.FAVORITES_FOLDER_ID:
                    valid = FavoriteItems;
                    break;
                case ElementRegistrationHelper.ALL_FOLDERS_ID:
                    break;
                case ElementRegistrationHelper.RECENT_FOLDER_ID:
                    valid = RecentPickedItems;
                    break;
                default:
                    valid = NormalizeEntityHeadersForFolderModel(dataLoader.FetchEntities(folderId));
                    break;
            }

            return valid;
        }

        private static bool HasRecents(EntityTypeInfo[] types, string[] searchFilter)
        {
            // only add if there are some Recent items
            return !ArrayUtilities.IsEmpty(RecentPickedItems);
        }

        private static bool HasFavorites(EntityTypeInfo[] types, string[] searchFilter)
        {
            return !ArrayUtilities.IsEmpty(FavoriteItems);
        }
        /// <summary>
        /// Returns the visible item count as text, for example "3" when three recent items pass the
        /// filter.
        /// </summary>
        public static string GetTheNoteForRecentFolders()
        {
            return string.Format("{0}", RecentPickedItems.Length);
        }
        public static string GetTheNoteForFavoriteFolders()
        {
            return string.Format("{0}", FavoriteItems.Length);
        }
        /// <summary>
        /// Check If there are two names with the same EntityName,
        /// Add into this name that folder From Which the item is
        /// </summary>
        public static List<EntityHeaderData> CheckEntityHeaders(EntityHeaderData[] result)
        {
            var duplicates = result.GroupBy(g => g.EntityName);
            List<EntityHeaderData> res = new List<EntityHeaderData>();
            foreach (var dup in duplicates)
            {
                if (dup.Count() > 1)
                {
                    foreach (var el in dup)
                    {
                        if (!string.IsNullOrWhiteSpace(el.FolderID))
                        {
                            // A new client and one folder lookup are made for each duplicate entry
                            // that has a folder id.
                            FolderServiceClient folderService = new FolderServiceClient();
                            Folder folder = folderService.GetByID(ContextHolder.GetCurrentUserContext(), el.FolderID);
                            el.EntityName = string.Format("{0} [{1}]", el.EntityName, folder.EntityName);
                        }
                        res.Add(el);
                    }
                }
                else
                {
                    res.Add(dup.FirstOrDefault());
                }
            }
            return res;
        }
        // this removes Hidden entityheaders according to the current setting
        private static EntityHeaderData[] NormalizeEntityHeaders(EntityHeaderData[] entityHeaders)
        {
            // A null input stays null, while an empty array gives an empty array.
            if (entityHeaders == null)
                return null;

            return (from eh in entityHeaders
                    where ElementRegistrationHelper.IncludeEntity(eh)
                    orderby eh.EntityName
                    select eh).ToArray<EntityHeaderData>();
        }

        public static bool IncludeEntity(EntityHeaderData entity)
        {
            if (entity == null)
                return false;

            // Only two modes are handled: ManagedVisibility keeps every entity and HiddenAndPublic
            // drops hidden ones. Any other value throws, so a new enum member needs a case here.
            switch (dataLoader.Settings.EntityVisibility)
            {
                case PickerEntityVisibility.ManagedVisibility:
                    return true;

                case PickerEntityVisibility.HiddenAndPublic:
                    return !entity.Hidden;

                default:
                    throw new InvalidOperationException("Unknown picker entities visibility encountered");
            }
        }

        public static bool IncludeFolder(Folder folder)
        {
            if (folder == null)
                return false;

            // In GetFolders this setting is overwritten from the cached currentDisplayType before
            // the loader is built.
            switch (dataLoader.Settings.FolderVisibility)
            {
                case PickerFolderVisibility.HiddenAndPublicInTree:
                    // In-tree mode also requires ShowInTree, on top of the folder not being
                    // hidden.
                    return !folder.Hidden && folder.ShowInTree;

                case PickerFolderVisibility.HiddenAndPublic:
                    return !folder.Hidden;

                case PickerFolderVisibility.All:
                case PickerFolderVisibility.ManagedVisibility:
                    return true;

                default:
                    throw new InvalidOperationException("Unknown picker folder visibility encountered");
            }
        }
        private static EntityHeaderData[] NormalizeEntityHeadersForFolderModel(EntityHeaderData[] entityHeaders)
        {
            if (entityHeaders == null)
                return null;

            return (from eh in entityHeaders
                    where ElementRegistrationHelper.IncludeEntityForFolderModel(eh)
                    orderby eh.EntityName
                    select eh).ToArray<EntityHeaderData>();
        }

        /// <summary>
        /// An entity passes only when IncludeEntity accepts it, FetchFolder resolves it to a
        /// folder, and IncludeFolder accepts that folder. A null result or any exception from
        /// FetchFolder counts as excluded instead of failing the listing.
        /// </summary>
        public static bool IncludeEntityForFolderModel(EntityHeaderData entity)
        {
            // check if the Entity is a Folder, to return it in case of the typed folder model
            bool res = false;
            if (IncludeEntity(entity))
            {
                try
                {
                    Folder fold = ElementRegistrationHelper.dataLoader.FetchFolder(entity.Id);
                    if (fold != null)
                    {
                        if (IncludeFolder(fold))
                            res = true;
                    }
                }
                catch (Exception)
                {
                    res = false;
                }
            }
            return res;
        }
    }
}
