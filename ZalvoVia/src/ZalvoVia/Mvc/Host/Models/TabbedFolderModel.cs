using System;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Folder;

namespace ZalvoVia.Mvc.Host.Models
{
    /// <summary>
    /// Holds what a tabbed folder page needs: the folder view data, the folder and page names, and
    /// an id for the client-side tab control.
    /// </summary>
    public class TabbedFolderModel
    {
        /// <summary>
        /// Empty constructor for serialization/deserialization
        /// </summary>
        public TabbedFolderModel()
        {
            // The id has its dashes removed, leaving 32 hex characters, and a new one is made for
            // every instance, including those built by the three-argument constructor.
            this.InstanceId = Guid.NewGuid().ToString().Replace("-", "");
        }

        /// <summary>
        /// Get instance of this model
        /// </summary>
        /// <param name="folderViewData"></param>
        public TabbedFolderModel(FolderViewData folderViewData, string folderId, string pageName) : this()
        {
            this.ViewData = folderViewData;
            this.FolderId = folderId;
            this.PageName = pageName;
        }

        public FolderViewData ViewData { get; set; }

        /// <summary>
        /// Used to track instances of @Html.TabControl() client-side.
        /// </summary>
        public string InstanceId { get; set; }

        public string FolderId { get; set; }

        public string PageName { get; set; }

    }
}
