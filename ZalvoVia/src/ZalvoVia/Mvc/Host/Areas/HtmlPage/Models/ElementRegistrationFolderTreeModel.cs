/*
 * Builds the node list for a folder picker tree of element registrations. The constructor calls
 * Initialize, which loads nodes through InitializeAsync. Refresh and the CurrentFolderId setter
 * reload them, but only after a successful load. With no root folder id, nodes come from the
 * system root folder or from the library root folders, depending on FolderFrom. Otherwise they
 * come from the given folder, as optional current and parent links, then subfolders, then elements
 * sorted by name. Nothing is fetched while Types is null, and it is null during the constructor's
 * load, so that load ends initialized with no nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Tree;
using ZalvoVia.Mvc.Host.Models.Tree;
using ZalvoVia.Security;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.Utilities;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    public class ElementRegistrationFolderTreeModel : IHtmlTreeModel
    {
        public List<IHtmlNodeModel> nodes = new List<IHtmlNodeModel>();
        /// <summary>
        /// Becomes true after a load finishes, stays false while one is running, and returns to
        /// null when a load throws.
        /// </summary>
        public bool? initialized = null;
        public string rootFolderId;
        public bool isParentLink;
        public bool isRoot;
        public string currentFolderId = string.Empty;
        private ElementType[] types;
        private BaseElementRegistrationFilter query = null;
        private object lockInitThread = new object();
        private GetElementRegistrationFrom folderFrom = GetElementRegistrationFrom.SelectionFolder;

        public ElementRegistrationFolderTreeModel(string rootFolderId, bool isParentLink, bool isRoot)
        {
            this.rootFolderId = rootFolderId;
            this.isParentLink = isParentLink;
            this.isRoot = isRoot;
            this.Initialize();
        }

        public void Initialize()
        {
            // Null means never started or failed. Once set to false or true, later calls do nothing, so the
            // load runs again from here only after a failed load; Refresh is the way to reload.
            if (initialized != null) return;
            initialized = false;

            InitializeAsync(false);
        }

        public bool IsInitialized
        {
            // Only true counts, so both a running load (false) and a never-started or failed one
            // (null) read as not initialized.
            get { return initialized == true; }
        }

        public IHtmlNodeModel[] Nodes
        {
            // Returns a new array, so callers cannot change the internal list through it.
            get { return nodes.ToArray(); }
        }

        public ElementType[] Types
        {
            get { return types; }
            set
            {
                // Assigning Types does not reload nodes. A new value takes effect only on the next
                // Refresh, for example through CurrentFolderId.
                if (types != value)
                {
                    types = value;
                }
            }
        }

        public BaseElementRegistrationFilter Query
        {
            get { return query; }
            set { query = value; }
        }

        public GetElementRegistrationFrom FolderFrom
        {
            get { return folderFrom; }
            set { folderFrom = value; }
        }

        /// <summary>
        /// Loads nodes synchronously despite the name. Clears the list first, so a refresh replaces
        /// nodes rather than appending. Any exception clears the list and resets initialized to
        /// null so Initialize can load again, with nothing reported.
        /// </summary>
        private void InitializeAsync(bool invokeNodeAdded)
        {
            try
            {
                nodes.Clear();
                //If there is no RootFolderId, the trees wants to load system folders
                if (String.IsNullOrWhiteSpace(rootFolderId))
                {
                    // For a FolderFrom value other than these two, nothing is added, yet the load
                    // still ends with initialized true.
                    if (FolderFrom == GetElementRegistrationFrom.SelectionFolder)
                    {
                        // The children of the system Root folder are listed as if it were the
                        // chosen folder.
                        String libraries = ServiceHolder.FolderService.GetSystemFolderID(ContextHolder.GetCurrentUserContext(), SystemFolder.Root);
                        GetItemsFromFolder(libraries, Query);
                    }
                    else if (FolderFrom == GetElementRegistrationFrom.Library)
                        GetRootFolders(Types, Query);
                }
                else //Otherwise we're loading a normal folder
                {
                    GetItemsFromFolder(rootFolderId, Query);
                }
                this.initialized = true;
            }
            catch (Exception)
            {
                nodes.Clear();
                this.initialized = null;
            }
        }

        //Gets root folders from the server
        private void GetRootFolders(ElementType[] types, BaseElementRegistrationFilter query)
        {
            // Without Types nothing is fetched. Each root folder node gets the same types, folder
            // source and query, so deeper levels use the same settings.
            if (types != null)
            {
                var rootFolders = ServiceHolder.ConfigurationStorageService.FindRootFoldersWithConfigurationsByQuery(ContextHolder.GetCurrentUserContext(), query);
                // Only root folders marked ShowInTree become nodes.
                this.nodes.AddRange(rootFolders.Where(f => f.ShowInTree).Select(f =>
                new ElementRegistrationFolderNodeModel(f.FolderID, f.EntityName, false, types, this.folderFrom, query)).ToArray());
            }
        }

        private void GetItemsFromFolder(string folderID, BaseElementRegistrationFilter filter)
        {
            if (types != null)
            {
                ConfigurationStorageServiceClient config = ServiceHolder.ConfigurationStorageService;
                FolderServiceClient folderService = ServiceHolder.FolderService;

                var designerSettings = ServerCache.GetDesignerSettings();
                // A "Current: " link is added only when a current folder id is set, this tree is
                // the root, and designer settings enable it. An unknown id adds nothing.
                if (!string.IsNullOrWhiteSpace(currentFolderId) && isRoot && designerSettings.ShowCurrentFolderInPickers)
                {
                    var currentFolder = folderService.GetByID(ContextHolder.GetCurrentUserContext(), currentFolderId);
                    if (currentFolder != null)
                        nodes.Add(new ElementRegistrationFolderNodeModel(currentFolder.FolderID, "Current: " + currentFolder.EntityName, false, types, folderFrom, filter));
                }

                //Add the parent node
                if (isParentLink && designerSettings.ShowParentFolderInPickers)
                {
                    var folder = folderService.GetByID(ContextHolder.GetCurrentUserContext(), folderID);
                    if (folder != null)
                    {
                        // A folder with an owning folder id links to its parent. A folder without
                        // one gets a "Parent: [root]" node with an empty id and FolderFrom
                        // Library. That is the combination InitializeAsync answers with root
                        // folders.
                        if (!string.IsNullOrWhiteSpace(folder.EntityFolderID))
                        {
                            var parents = folderService.GetParentFolders(ContextHolder.GetCurrentUserContext(), folderID);
                            // Only the first entry returned by GetParentFolders is used, and only
                            // if it is shown in the tree. An empty result adds no link.
                            if (!parents.IsEmpty() && parents[0].ShowInTree)
                                nodes.Add(new ElementRegistrationFolderNodeModel(parents[0].FolderId, "Parent: " + parents[0].FolderDisplayName, true, types, folderFrom, filter));
                        }
                        else
                        {
                            nodes.Add(new ElementRegistrationFolderNodeModel(string.Empty, "Parent: [root]", false, types, GetElementRegistrationFrom.Library, filter));
                        }
                    }
                }

                //Add the Sub Folders
                var folders = folderService.GetSubFolders(ContextHolder.GetCurrentUserContext(), folderID);
                // Keeps only non-null, visible entries whose EntityFolderID equals folderID, so
                // anything not directly under this folder is dropped even if the service returns
                // it.
                this.nodes.AddRange(folders.Where(f => f != null && f.EntityFolderID == folderID && f.ShowInTree).Select(f =>
                    new ElementRegistrationFolderNodeModel(f.FolderID, f.EntityName, false, types, this.folderFrom, filter)).ToArray());


                //Add the Elements
                var elements = config.FindConfigurationsInFolderByQuery(ContextHolder.GetCurrentUserContext(), folderID, filter);
                // Elements come after the links and subfolders, ordered by EntityName, and are
                // matched with the same filter passed to the folder nodes.
                this.nodes.AddRange(elements.OrderBy(e => e.EntityName).Select(
                    r => new ElementRegistrationNode(r.EntityName, r.ComponentRegistrationId)
                    ).ToArray());
            }
        }

        public void Refresh()
        {
            // Does nothing before the first successful load or after a failed one (initialized
            // null). Initialize must run again in that case.
            if (!IsInitialized)
                return;
            initialized = false;
            this.InitializeAsync(true);
        }

        public string CurrentFolderId
        {
            get { return currentFolderId; }

            set
            {
                // The new id is stored first, so the reload it triggers can add the "Current: "
                // link. If the tree is not initialized, the id waits for the next load.
                currentFolderId = value;
                this.Refresh();
            }
        }
    }
}
