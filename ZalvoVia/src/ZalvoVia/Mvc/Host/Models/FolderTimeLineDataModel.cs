using System.Collections.Generic;

namespace ZalvoVia.Mvc.Host.Models
{
    /// <summary>
    /// Contains Timeline Entities
    /// </summary>
    public class FolderTimeLineDataModel 
    {
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public FolderTimeLineDataModel()
        { }
        #endregion
        #region items (List<FolderTimeLineItem>)

        /// <summary>
        /// Gets or Sets TimelineItems
        /// </summary>
        public List<FolderTimeLineItem> items {get;set;}

        #endregion
    }
}
