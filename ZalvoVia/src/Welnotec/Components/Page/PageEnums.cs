/*
 * Option enums for page action and folder buttons, image sources, page lookup, comment display and
 * chart data sources.
 */
using System;
using System.ComponentModel;

namespace Welnotec.Components.Page
{
    public enum ActionButtonOverrideType
    {
        KeepOriginal,
        Primary,
        Secondary
    }

    public enum FolderButtonType
    {
        Menu,
        Primary,
        Secondary
    }

    /// <summary>
    /// Marked Obsolete, so every use compiles with a warning that points to ImageInfo.
    /// </summary>
    [Obsolete("The new ImageInfo object should be used for storing images.")]
    public enum ImageSource
    {
        Url,
        Image,
        ImageDocument
    }

    public enum PageInput
    {
        PageName,
        PageId
    }

    public enum ShowCommentsOptions
    {
        DefaultComment,
        QuickComment,
        AllowAddDoc
    }
}

namespace Welnotec.Components.Page.Charts
{
    public enum ChartDataSourceMode
    {
        /// <summary>
        /// Description gives the UI label for each source.
        /// </summary>
        [Description("Use report subtotals")]
        Report,
        [Description("Use matrix")]
        Matrix
    }
}
