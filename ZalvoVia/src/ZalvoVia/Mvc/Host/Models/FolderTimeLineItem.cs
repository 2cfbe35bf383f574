using System;
using TorveNor;

namespace ZalvoVia.Mvc.Host.Models
{
    /// <summary>
    /// Timeline Item Details with common Access Members
    /// </summary>
    public class FolderTimeLineItem
    {
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public FolderTimeLineItem()
        { }
        #endregion
        #region FullTypeName (string)

        /// <summary>
        /// Gets or Sets FullTypeName
        /// </summary>
        public string FullTypeName { get; set; }

        #endregion
        #region EntityId (string)

        /// <summary>
        /// Gets or Sets EntityId
        /// </summary>
        public string EntityId { get; set; }

        #endregion
        #region CreatedOnDate (DateTime)

        /// <summary>
        /// Gets or Sets CreatedOnDate
        /// </summary>
        public DateTime CreatedOnDate { get; set; }

        #endregion
        #region Description (string)

        /// <summary>
        /// Gets or Sets Description
        /// </summary>
        public string Description { get; set; }

        #endregion
        #region CreatedBy (string)

        /// <summary>
        /// Gets or Sets CreatedBy
        /// </summary>
        public string CreatedBy { get; set; }

        #endregion
        #region IsHidden (bool)

        /// <summary>
        /// Gets or Sets IsHidden
        /// </summary>
        public bool IsHidden { get; set; }

        #endregion
        #region ShortTypeName (string)

        /// <summary>
        /// Gets or Sets ShortTypeName
        /// </summary>
        public string ShortTypeName { get; set; }

        #endregion
        #region Percentage (string)

        /// <summary>
        /// Gets or Sets Percentage if Applicable
        /// </summary>
        public string Percentage { get; set; }

        #endregion
        #region ImageType (FolderTimelineImageType)

        /// <summary>
        /// Gets or Sets ImageType
        /// </summary>
        public  ZalvoVia.Mvc.Host.Models.Folder.FolderTimelineImageType ImageType { get; set; }

        #endregion
    }
}
