/*
 * Option enums for the host's models: panel kinds, CSV value types, credential modes, display
 * placement and transport, reference keys, report kinds, REST output formats, URL display targets
 * and well-known folders. Credential, DisplayLocation, DisplayType and UrlDisplayType give every
 * member a Description label.
 */
using System;
using System.ComponentModel;

namespace ZalvoVia.Mvc.Host.Models
{
    public enum ActionPanelType
    {
        Folder,
        Entity
    }

    /// <summary>
    /// Same members in the same order as CSVModifier.HelperClass.ValidationType, so their numeric
    /// values match.
    /// </summary>
    public enum CSVValidationType
    {
        String,
        Boolean,
        Float,
        Integer,
        DateTime
    }

    /// <summary>
    /// Some labels differ from member names; for example UserId shows as UserId/PW and AuthId as
    /// Current User Authentication.
    /// </summary>
    public enum Credential
    {
        [Description("Login")]
        Login,
        [Description("UserId/PW")]
        UserId,
        [Description("Named Session(list)")]
        NamedSession,
        [Description("Guest")]
        Guest,
        [Description("Current User Authentication")]
        AuthId
    }

    public enum DisplayLocation
    {
        [Description("Maximized")]
        Maximized,
        [Description("Center")]
        Center,
        [Description("Top Left")]
        TopLeft,
        [Description("Top Center")]
        TopCenter,
        [Description("Top Right")]
        TopRight,
        [Description("Bottom Left")]
        BottomLeft,
        [Description("Bottom Right")]
        BottomRight
    }

    public enum DisplayType
    {
        [Description("Post Data")]
        PostData,
        [Description("REST")]
        REST,
        [Description("WCF")]
        WCF,
        [Description("Webservice")]
        Webservice,
        [Description("Javascript")]
        Javascript
    }

    public enum ReferBy
    {
        Id,
        Path,
        Alias
    }

    /// <summary>
    /// ReportsWithGrouping is 0 and All = 2 | 4 = 6. HasFlag(ReportsWithGrouping) is true for any
    /// value, so grouping can only be tested by equality with 0.
    /// </summary>
    [Flags]
    public enum ReportType
    {
        ReportsWithGrouping = 0,
        ReportsWithSubTotals = 2,
        ReportsWithMatrix = 4,
        All = ReportsWithSubTotals | ReportsWithMatrix
    }

    public enum RestDataOption
    {
        Default,
        XML,
        JSON,
        Raw,
        Excel,
        CSV,
        Pdf,
        Html
    }

    public enum UrlDisplayType
    {
        [Description("Auto")]
        Auto,
        [Description("Silverlight")]
        Silverlight,
        [Description("HTML")]
        HTML,
        [Description("Mobile")]
        Mobile,
        [Description("Tablet")]
        Tablet,
        [Description("No SL")]
        NoSL
    }

    public enum WellKnownFolder
    {
        None,
        Favorites,
        Recent
    }
}
