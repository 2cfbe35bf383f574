using System;
using System.Collections.Generic;
using TorveNor.ServiceLayer.Services.Folder;

namespace ZalvoVia.MVC.Host.Controllers
{
    /// <summary>
    /// This is an item that will be returned to determine what should be inside of the folder navigation.
    /// </summary>
    public class FolderNavigationItem
    {
        #region Properties

        #region FolderId (string)

        /// <summary>
        /// The id of the folder requested..
        /// </summary>
        public string FolderId { get; protected set; }

        #endregion

        #region ParentId (string)

        /// <summary>
        /// The id of the parent.
        /// </summary>
        public string ParentId { get; set; }

        #endregion

        #region EntityClassName (string)

        /// <summary>
        /// This is the class name of the entity object being requested.
        /// </summary>
        public string EntityClassName { get; private set; }

        #endregion

        #region EntityId (string)

        /// <summary>
        /// The entity id being requested.
        /// </summary>
        public string EntityId { get; private set; }

        #endregion

        #region VirtualParents (List<string>)

        /// <summary>
        /// Virtual Parent List Of Folder Ids.
        /// </summary>
        public List<string> VirtualParents { get; set; }

        #endregion

        #region ShowInTree (bool)

        /// <summary>
        /// Determines if it should show in the tree folders.
        /// </summary>
        public bool ShowInTree { get; set; }

        #endregion

        #region SubMenuBehavior (SubMenuBehavior)

        /// <summary>
        /// This controls how the child items show up under this folder
        /// </summary>
        public SubMenuBehavior SubMenuBehavior { get; set; }

        #endregion

        #region SubMenuGroupName (string)

        /// <summary>
        /// This controls the group name this folder is under
        /// </summary>
        public string SubMenuGroupName { get; set; }

        #endregion

        #region ShowInMenus (bool)

        /// <summary>
        /// This determines if it will show in specified menus or ignore it.
        /// </summary>
        public bool ShowInMenus { get; set; }

        #endregion

        #region HasChildren (bool)

        /// <summary>
        /// This determines if it has subfolders inside of it.
        /// </summary>
        public bool HasChildren { get; set; }

        #endregion

        #region Label (string)

        /// <summary>
        /// The display name property for a folder.
        /// </summary>
        public string Label { get; set; }

        #endregion

        #region CustomLabel (string)

        /// <summary>
        /// Determines if this folder has a special custom Label the user requested.
        /// </summary>
        public string CustomLabel { get; set; }

        #endregion

        #region IsWellKnownNode (bool)

        /// <summary>
        /// Determines if this is a special folder that has a specific purpose (EX: Assignments, Documents, etc)
        /// </summary>
        public bool IsWellKnownNode { get; set; }

        #endregion

        #region Index (int)

        /// <summary>
        /// Used for ordering child elements
        /// </summary>
        public int Index { get; set; }

        #endregion

        #region Children (List<FolderNavigationItem>)

        /// <summary>
        /// This contains a listing of child items.
        /// </summary>
        public List<FolderNavigationItem> Children = new List<FolderNavigationItem>();

        #endregion

        #region IsInitialized (bool)

        /// <summary>
        /// Determines if this item has been initialized.
        /// </summary>
        internal bool IsInitialized { get; set; }

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public FolderNavigationItem()
        {
            // An empty string rather than null lets IsSameEntity and IsSame compare two default
            // items as equal by FolderId.
            this.FolderId = string.Empty;
            // Items start visible in menus; the FolderForTree constructor does not chain to this
            // one, so its items keep the bool default of false.
            this.ShowInMenus = true;

            // Initialize virtual parents list
            this.VirtualParents = new List<string>();
        }

        /// <summary>
        /// This constructor is for a specific folder with general values.
        /// </summary>
        /// <param name="folder">The specified folder.</param>
        public FolderNavigationItem(FolderForTree folder)
        {
            // This constructor does not call the default one, so ShowInMenus stays false and
            // VirtualParents is set again at the end.
            this.HasChildren = folder.HasSubFolders;
            this.FolderId = folder.FolderID;
            this.ParentId = folder.EntityFolderID;
            // Every tree item built here is typed as a framework Folder, so EntityId and FolderId
            // always hold the same value.
            this.EntityClassName = typeof(global::TorveNor.ServiceLayer.Services.Folder.Folder).FullName;
            this.EntityId = this.FolderId;
            this.Label = folder.FolderName;
            this.ShowInTree = folder.ShowInTree;
            this.SubMenuBehavior = folder.SubMenuBehavior;
            this.SubMenuGroupName = folder.SubMenuGroupName;

            // Initialize virtual parents list
            this.VirtualParents = new List<string>();
        }

        /// <summary>
        /// Constructor for a specific folder requested.
        /// </summary>
        /// <param name="folder">The folder object to begin parsing.</param>
        public FolderNavigationItem(global::TorveNor.ServiceLayer.Services.Folder.Folder folder)
        {
            if (folder != null)
            {
                
            }
        }

        /// <summary>
        /// Constructor for a folder view data class.
        /// </summary>
        /// <param name="folderId">The id of the folder requested.</param>
        /// <param name="folderViewData">The folder view data object to parse.</param>
        public FolderNavigationItem(string folderId, FolderViewData folderViewData) : this()
        {
            // With null view data the item keeps the defaults from the chained constructor,
            // including an empty FolderId, and the folderId argument is ignored.
            if (folderViewData != null)
            {
                this.FolderId = folderId;
                // Only the first entry of Parents becomes the parent; an empty array gives an
                // empty ParentId rather than null.
                this.ParentId = folderViewData.Parents.Length > 0 ? folderViewData.Parents[0].FolderId : string.Empty;
                this.EntityClassName = typeof(global::TorveNor.ServiceLayer.Services.Folder.Folder).FullName;
                this.EntityId = FolderId;
                this.Label = folderViewData.FolderName;
                this.ShowInTree = folderViewData.ShowInTree;
            }
        }

        #endregion

        #region IsSameEntity

        /// <summary>
        /// This checks to see if its the same entity id
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool IsSameEntity(FolderNavigationItem item)
        {
            // A null item never matches, so callers can pass lookup results straight in.
            if (item == null)
                return false;

            // Identity is by FolderId alone; two items with different labels or parents still
            // count as the same entity.
            return this.FolderId == item.FolderId;
        }

        #endregion

        #region IsSame

        /// <summary>
        /// This checks to see if its the same in terms of property values between items.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool IsSame(FolderNavigationItem item)
        {
            if (item == null)
                return false;

            // Both the label and the folder id must match; a renamed folder compares as the same
            // entity but not as the same item.
            return this.Label == item.Label && string.Equals(this.FolderId, item.FolderId);
        }

        #endregion

        #region FolderNavigationItem

        /// <summary>
        /// Constructor for a sub folder view data class.
        /// </summary>
        /// <param name="subFolderData">The sub folder view data object to parse.</param>
        public FolderNavigationItem(SubFolderViewData subFolderData) : this()
        {
            this.FolderId = subFolderData.FolderId;
            this.EntityClassName = typeof(global::TorveNor.ServiceLayer.Services.Folder.Folder).FullName;
            this.EntityId = this.FolderId;
            this.Label = subFolderData.FolderDisplayName;
            // Subfolders built from view data are always shown in the tree, whatever their own
            // setting.
            this.ShowInTree = true;
            this.HasChildren = subFolderData.HasSubFolders;
            this.SubMenuBehavior = subFolderData.SubMenuBehavior;
            this.SubMenuGroupName = subFolderData.SubMenuGroupName;
        }

        #endregion
    }
}
