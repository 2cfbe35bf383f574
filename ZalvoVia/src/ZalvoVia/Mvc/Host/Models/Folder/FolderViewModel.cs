using TorveNor;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Folder;
using System.Web.Mvc;

namespace ZalvoVia.Mvc.Host.Models.Folder
{
    /// <summary>
    /// ViewModel for Folders
    /// </summary>
    public class FolderViewModel
    {
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public FolderViewModel()
            
        {}
        #endregion
        #region Page (PageViewModel)

        /// <summary>
        /// Gets or Sets Page
        /// </summary>
        public  PageViewModel Page { get; set; }

        #endregion
    }
}
