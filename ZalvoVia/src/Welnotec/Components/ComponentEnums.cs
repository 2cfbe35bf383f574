/*
 * Declares option enums that component settings choose from; nothing here acts on them. Some set
 * explicit numbers that later members count up from, and RowLinkType and SilverComboInputDataType
 * attach Description text from System.ComponentModel to their members.
 */
using System.ComponentModel;

namespace Welnotec.Components
{
    /// <summary>
    /// Values start at 1, so 0 is not a defined member.
    /// </summary>
    public enum AutoExitDisplayMode
    {
        /// <summary>
        /// Hide is 0 and Abortable is 1, so Visible is 2 and Invisible is 3.
        /// </summary>
        Hide = 0,
        Abortable = 1,
        Visible,
        Invisible
    }

    public enum CompactTagOutputType
    {
        String,
        TagsData
    }

    public enum DataFrom
    {
        Object,
        ContextProviderId
    }

    public enum FileDownloadButtonType
    {
        /// <summary>
        /// Link is 1, so Button becomes 2; UnSelected at 0 is the value of an unset field.
        /// </summary>
        UnSelected = 0,
        Link = 1,
        Button
    }

    public enum FileReferenceOutputType
    {
        /// <summary>
        /// Internal is 2 and Url is 3, and the default 0 matches no member.
        /// </summary>
        Selectable = 1,
        Internal,
        Url
    }

    /// <summary>
    /// Selection and editing behavior of a grid.
    /// </summary>
    public enum GridMode
    {
        InfoOnly,
        SingleSelect,
        MultipleSelect,
        InlineEdit,
        PropertyGridEdit,
        OutputAll
    }

    public enum LabelAlignment
    {
        /// <summary>
        /// Default and ByDefault are one value, 0, so parsing either name gives the same member;
        /// Right is 2 and Center is 3.
        /// </summary>
        Default = 0, ByDefault = 0,
        Left = 1,
        Right,
        Center
    }

    public enum LabelVerticalAlignment
    {
        /// <summary>
        /// Three names share 0, so a vertical alignment of 0 reads as any of them.
        /// </summary>
        NONE = 0, Default = 0, ByDefault = 0,
        Top = 1,
        Middle,
        Bottom
    }

    public enum ListInputTypeSource
    {
        Static,
        DataName,
        Flow
    }

    public enum NumericBoxOutputType
    {
        OutputAsDouble,
        OutputAsInt,
        OutputAsDecimal
    }

    public enum OutputSelectionType
    {
        SingleSelect,
        MultipleSelect
    }

    /// <summary>
    /// Starts at 1; FileReference is 2.
    /// </summary>
    public enum OutputType
    {
        FileData = 1,
        FileReference
    }

    public enum RowLinkType
    {
        [Description("First Column")]
        FirstColumn,
        [Description("Last Column")]
        LastColumn,
        /// <summary>
        /// The display text "Each Column" differs from the member name AllColumns.
        /// </summary>
        [Description("Each Column")]
        AllColumns,
        [Description("Add Column")]
        AddColumn
    }

    /// <summary>
    /// Where a combo box gets its input data.
    /// </summary>
    public enum SilverComboInputDataType
    {
        [Description("From Form Control")]
        FormControl,
        [Description("Expose as Form Input")]
        FormInput,
        [Description("Typed Text")]
        TypedInText
    }

    public enum StartFlowType
    {
        RunSame,
        Pick,
        GetFromData
    }

    public enum TextBehaviour
    {
        Wrap,
        Clip
    }

    public enum TextType
    {
        General,
        Number,
        Decimal,
        Currency,
        EmailAddress,
        SSN,
        Custom
    }
}
