/*
 * Loads the folders and entities an entity picker shows, restricted to the given entity types and
 * filter strings, fetching each on demand and keeping it for the life of the instance. Folder and
 * entity-header lookups go through per-instance dictionaries guarded by separate locks, and the
 * folder properties and favourite items are built on them. RootFolder, CurrentFolder and
 * RefreshFavorites write into the settings object passed in, so the caller sees those changes.
 * Most service calls use UserContext, but folder and entity fetches, recent items and favourites
 * use the current user's context.
 */
using TorveNor;
using TorveNor.Data.ORMapper;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;
using ZalvoVia.Security;
using System.Collections.Generic;
using System.Linq;

namespace ZalvoVia.Mvc.Host.Helpers
{
    public class EntityPickerDataLoader
    {
        Log log = new Log(typeof(EntityPickerDataLoader));

        string[] filters;
        EntityPickerSettings settings;
        EntityTypeInfo[] types;

        FolderServiceClient folderService;

        Folder rootFolder;
        Folder currentFolder;
        Folder parentFolder;

        EntityHeaderData[] recentItems;

        FavoriteReturn[] favoritesData;
        EntityHeaderData[] favoriteItems;

        public EntityPickerDataLoader(EntityTypeInfo[] types, string[] filters, EntityPickerSettings settings)
        {
            this.types = types;
            this.filters = filters;
            this.settings = settings;
        }

        

        /// <summary>
        /// When settings carry a session id, a new session context is built on every read;
        /// otherwise the current user's context is returned.
        /// </summary>
        public AbstractUserContext UserContext
        {
            get
            {
                return string.IsNullOrEmpty(settings.SessionId) ? ContextHolder.GetCurrentUserContext() : new SessionUserContext() { SessionValue = settings.SessionId };
            }
        }


        public FolderServiceClient FolderService
        {
            get
            {
                // The client is created on first use and reused for the life of the loader.
                return folderService ?? (folderService = new FolderServiceClient());
            }
        }

        public EntityPickerSettings Settings
        {
            get
            {
                return settings;
            }
        }

        public Folder RootFolder
        {
            get
            {
                if (rootFolder == null)
                {
                    // The system folder id is looked up only when no root id was given, and it is
                    // written back into settings, so later reads and the caller see it; if no
                    // folder results, rootFolder stays null and is fetched again on the next read.
                    if (settings.UseSystemFolderAsRoot && string.IsNullOrEmpty(settings.RootFolderId))
                        settings.RootFolderId = FolderService.GetSystemFolderID(UserContext, settings.RootSystemFolder);

                    if (!string.IsNullOrEmpty(settings.RootFolderId))
                        rootFolder = FetchFolder(settings.RootFolderId);
                }
                return rootFolder;
            }
        }

        public Folder CurrentFolder
        {
            get
            {
                if (currentFolder == null)
                {
                    // A whitespace-only id is stored back as an empty string, so it counts as no
                    // current folder.
                    if (string.IsNullOrWhiteSpace(settings.CurrentFolderId))
                        settings.CurrentFolderId = "";

                    if (!string.IsNullOrEmpty(settings.CurrentFolderId))
                        currentFolder = FetchFolder(settings.CurrentFolderId);
                }
                return currentFolder;
            }
        }

        public Folder ParentFolder
        {
            get
            {
                if (parentFolder == null)
                {
                    // The parent is the folder named by EntityFolderID; it stays null with no
                    // current folder or no parent id.
                    if (CurrentFolder != null && !string.IsNullOrEmpty(CurrentFolder.EntityFolderID))
                        parentFolder = FetchFolder(CurrentFolder.EntityFolderID);
                }
                return parentFolder;
            }
        }

        Folder sharedFolder = null;
        public Folder SharedFolder
        {
            get
            {
                if (sharedFolder == null)
                {
                    // The public system folder id is asked for on each read until a folder has
                    // been found.
                    string SharedFolderId = FolderService.GetSystemFolderID(UserContext, SystemFolder.PublicFolder);
                    if (!string.IsNullOrEmpty(SharedFolderId))
                        sharedFolder = FetchFolder(SharedFolderId);
                }
                return sharedFolder;
            }
        }

        public EntityHeaderData[] RecentItems
        {
            get
            {
                if (recentItems == null)
                {
                    // A null reply is kept as an empty array, so the service is not asked again by
                    // this loader once a call has returned.
                    recentItems = new RecentPickedEntityServiceClient().GetMyRecentPickedEntities(ContextHolder.GetCurrentUserContext(), types, filters) ?? new EntityHeaderData[] { };
                }
                return recentItems;
            }
        }

        public FavoriteReturn[] FavoritesData
        {
            get
            {
                // Unlike the recent items, a null reply is not cached, so the service is asked
                // again on the next read; meanwhile it reads as no favourites.
                return favoritesData ?? (favoritesData = FolderService.GetMyFavoriteEntities(ContextHolder.GetCurrentUserContext(), types, filters)) ?? new FavoriteReturn[] { };
            }
        }

        public EntityHeaderData[] FavoriteItems
        {


            get
            {
                if (favoriteItems == null)
                {
                    List<EntityHeaderData> fav = new List<EntityHeaderData>();
                    // Each favourite reference is resolved through the entity cache; references
                    // that resolve to nothing are dropped, and the result is kept even when empty.
                    foreach (var item in FavoritesData)
                    {
                        EntityHeaderData entity = FetchEntityHeader(item.ReferenceId);
                        if (entity != null)
                            fav.Add(entity);
                    }
                    favoriteItems = fav.ToArray();
                }
                return favoriteItems;
            }
        }

        /// <summary>
        /// Clearing both fields makes the next read of FavoriteItems ask the service again; the
        /// favourites folder is also marked to be expanded.
        /// </summary>
        internal void RefreshFavorites()
        {
            favoriteItems = null;
            favoritesData = null;
            settings.ExpandFolders |= PickerFolders.MyFavoritesFolder;
        }

        object lockFetchFolder = new object();
        Dictionary<string, Folder> foldersCache = new Dictionary<string, Folder>();
        /// <summary>
        /// The service call runs inside the lock, so concurrent fetches wait on each other; a null
        /// result is not cached and is asked for again next time. folderId must not be null, since
        /// Dictionary.ContainsKey throws on a null key.
        /// </summary>
        internal Folder FetchFolder(string folderId)
        {
            lock (lockFetchFolder)
            {
                Folder folder = null;
                if (foldersCache.ContainsKey(folderId))
                    folder = foldersCache[folderId];
                else
                {
                    folder = FolderService.GetByID(ContextHolder.GetCurrentUserContext(), folderId);
                    if (folder != null)
                        foldersCache[folderId] = folder;
                }
                return folder;
            }
        }

        object lockFetchEntity = new object();
        Dictionary<string, EntityHeaderData> entitiesCache = new Dictionary<string, EntityHeaderData>();
        /// <summary>
        /// Works like FetchFolder with its own lock and cache, so entity lookups do not wait on
        /// folder lookups.
        /// </summary>
        internal EntityHeaderData FetchEntityHeader(string entityId)
        {
            lock (lockFetchEntity)
            {
                EntityHeaderData entity = null;
                if (entitiesCache.ContainsKey(entityId))
                    entity = entitiesCache[entityId];
                else
                {
                    entity = FolderService.GetEntityByID(ContextHolder.GetCurrentUserContext(), entityId);
                    if (entity != null)
                        entitiesCache[entityId] = entity;
                }
                return entity;
            }
        }

        /// <summary>
        /// These three fetches are not cached and turn a null reply into an empty array.
        /// </summary>
        internal Folder[] FetchRootFolders()
        {
            return FolderService.GetRootFoldersWithFilters(UserContext, types, filters) ?? new Folder[] { };
        }

        internal Folder[] FetchSubFolders(string folderId)
        {
            return FolderService.GetSubFoldersWithFilters(UserContext, types, folderId, filters) ?? new Folder[] { };
        }

        internal EntityHeaderData[] FetchEntities(string folderId)
        {
            return FolderService.GetEntitiesWithFilters(UserContext, types, folderId, filters) ?? new EntityHeaderData[] { };
        }

        /// <summary>
        /// Same rule as the static helper, but against this loader's types, filters and
        /// UserContext; failures are logged before returning false.
        /// </summary>
        internal bool EntityCanBePicked(EntityHeaderData entity)
        {
            try
            {
                if (!types.Any(t => t.EntityTypeName == entity.TypeName && t.ExtensionTypeName == entity.ExtensionTypeName))
                    return false;

                return FolderService.FilterEntity(UserContext, entity.Id, filters);
            }
            catch (System.Exception exp)
            {
                log.LogError(this, exp);
                return false;
            }
        }
    }
}
