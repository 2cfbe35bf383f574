using System.Linq;
using System;
using System.Collections.Generic;
using System.Dynamic;
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.Flow.Mapping;
using TorveNor.ServiceLayer;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using Decisions.Silverlight.UI.Controls.Matrix;
using Decisions.Silverlight.UI.Forms;
using Welnotec.Editors.Pickers;
using TorveNor.Design.Properties;
using System.ComponentModel;
using TorveNor;
using Welnotec.Designers.Forms.Containers;
namespace Welnotec.Designers.Forms.Containers
{
    [Writable]
    public abstract class SilverGridLayoutEntity : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts at 20 while the min and max sizes start unset; RequestedSize reads 20 and the
        /// others read NaN on a new entity.
        /// </summary>
        private double? requestedSize = 20;
        private Welnotec.Designers.Forms.Containers.Internals.LayoutElementType layoutType = Welnotec.Designers.Forms.Containers.Internals.LayoutElementType.Resize;
        private double? minSize;
        private double? maxSize;

        [PropertyHidden]
        [WritableValue]
        public Guid Id { get; set; }

        [WritableValue]
        public virtual double MinSize
        {
            // An unset minimum reads back as double.NaN, never as zero, so callers must test with
            // double.IsNaN rather than compare to a number.
            get { return minSize ?? double.NaN; }
            set
            {
                // NaN stands for "no value" and is stored as null. NaN never equals itself, so the
                // IsNaN check is needed to skip a repeat of NaN on an unset size; without it every
                // such set would raise a change event. For example, setting 50 twice raises
                // MinSize once, and setting NaN on an unset size raises nothing.
                if (minSize.HasValue && minSize == value || !minSize.HasValue && double.IsNaN(value))
                    return;
                minSize = double.IsNaN(value) ? null : value;
                OnPropertyChanged("MinSize");
            }
        }

        [WritableValue]
        public virtual double MaxSize
        {
            get { return maxSize ?? double.NaN; }
            set
            {
                // Same rule as MinSize: NaN clears the stored value, and a repeat of the current
                // value or of NaN on an unset size raises no event.
                if (maxSize.HasValue && maxSize == value || !maxSize.HasValue && double.IsNaN(value))
                    return;
                maxSize = double.IsNaN(value) ? null : value;
                OnPropertyChanged("MaxSize");
            }
        }

        [WritableValue]
        public virtual double RequestedSize
        {
            get { return requestedSize ?? double.NaN; }
            set
            {
                // Same rule as MinSize. The field starts at 20, so a new row or column reads 20
                // until NaN is set to clear it.
                if (requestedSize.HasValue && requestedSize == value || !requestedSize.HasValue && double.IsNaN(value))
                    return;
                requestedSize = double.IsNaN(value) ? null : value;
                OnPropertyChanged("RequestedSize");
            }
        }

        [WritableValue]
        [PropertyClassification(0, "Resize type", new[] {"Layout"})]
        public Welnotec.Designers.Forms.Containers.Internals.LayoutElementType LayoutType
        {
            get
            {
                return this.layoutType;
            }
            set
            {
                // Returns early on an unchanged value so listeners only hear real changes.
                if (this.layoutType == value)
                    return;
                this.layoutType = value;
                this.OnPropertyChanged("LayoutType");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The event is raised only when a listener is attached.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public sealed class SilverGridColumn : SilverGridLayoutEntity { }

    public sealed class SilverGridRow : SilverGridLayoutEntity { }
}

#if WELNOTEC010_COPIES // copies: built from ZalvoVia/src/Welnotec (ComponentEnums.cs, PageEnums.cs, a file per class) and ZalvoVia/src/Decisions; SilverHorizontalStack from 011
namespace Welnotec.Components
{
    /// <summary>
    /// The numbers here start at 1, so zero matches none of the names. Renumbering a value changes
    /// which name an existing number maps to.
    /// </summary>
    public enum AutoExitDisplayMode
    {
        Abortable = 1,
        Visible = 2,
        Invisible = 3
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

    /// <summary>
    /// Starts at 1, so the default value zero matches no alignment.
    /// </summary>
    public enum LabelAlignment
    {
        Left = 1,
        Right = 2,
        Center =3
    }

    /// <summary>
    /// Starts at 1, so the default value zero matches no alignment.
    /// </summary>
    public enum LabelVerticalAlignment
    {
        Top = 1,
        Middle = 2,
        Bottom = 3
    }

    public class SilverLabel : SilverTextBlock
    {
        private string text;
        private string dataName;
        private bool dataNameRequired = false;
        private TextBehaviour textBehaviour;

        [WritableValue]
        [PropertyClassification(4, "Text Behaviour", new string[] { "Common"} )]
        public TextBehaviour TextBehaviour
        {
            get { return textBehaviour; }
            set { textBehaviour = value; OnPropertyChanged("TextBehaviour"); }
        }

        [PropertyEditor("Welnotec.Designers.Forms.Editors.FormDataPickerEditor, welnotec.designer, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PropertyClassification(2, "Data Name", new[] {"Data"})]
        [PropertyHiddenByValue("DataNameRequired", true, false)]
        [WritableValue]
        public string DataName
        {
            get
            {
                return dataName ?? string.Empty;
            }
            set
            {
                // Null is kept as an empty string, so DataName never reads back null.
                dataName = value ?? string.Empty;
                OnPropertyChanged("DataName");
                // Text is raised here too, because Text is built from the data name while
                // DataNameRequired is set.
                OnPropertyChanged("Text");
            }
        }

        [PropertyClassification(1, "Text from Data Name", new[] { "Data" })]
        [WritableValue]
        public bool DataNameRequired
        {
            get { return this.dataNameRequired; }

            set
            {
                // No Text change is raised here, although switching this flag changes what Text
                // returns.
                this.dataNameRequired = value;
                OnPropertyChanged("DataNameRequired");
            }
        }

        [PropertyClassification(1, "Text", new[] { "Data" })]
        [WritableValue]
        [PropertyHiddenByValue("DataNameRequired", true, true)]
        public override string Text
        {
            // While DataNameRequired is set, the typed text is kept but not shown; the data name
            // is wrapped in brackets instead, so a data name of "Customer" reads "[Customer]".
            get { return this.DataNameRequired ? string.Format("[{0}]", this.dataName) : this.text; }

            set
            {
                this.text = value;
                OnPropertyChanged("Text");
            }
        }
    }

    public class SilverRichLabel : SilverRichTextDisplay
    {
        [WritableValue]
        [PropertyHidden]
        public override bool StaticInput { get; set; }
    }
}

namespace Welnotec.Designers.Forms.Containers
{
    public class SilverScrollBox : SilverContainerBase
    {
        private event Action<SilverScrollBoxChildInfo> ChildRead;

        protected override void ReadChildInfo(ReadStream stream, object child, string prefix)
        {
            // The base class reads the child first; the child info is only built and handed to
            // listeners after that.
            base.ReadChildInfo(stream, child, prefix);
            SilverScrollBoxChildInfo info = new SilverScrollBoxChildInfo(child);
            // With no listeners the info object is built and then dropped.
            if (ChildRead != null)
                ChildRead(info);
        }
    }

    public sealed class SilverScrollBoxChildInfo : SilverContainerChildInfo
    {
        /// <summary>
        /// Creates a new form child that represents a scroll box.
        /// </summary>
        /// <param name="child">The inner content.</param>
        public SilverScrollBoxChildInfo(object child) : base(child) { }
    }
}

namespace Welnotec.Designers.Forms.Containers
{
    public sealed class SilverPartContainerChildInfo : SilverContainerChildInfo
    {
        /// <summary>
        /// Creates a new form child that is represents a part container.
        /// </summary>
        /// <param name="child">The inner content.</param>
        public SilverPartContainerChildInfo(object child) : base(child) { }
    }
}

namespace Welnotec.Designers.Forms.Containers
{
    public sealed class SilverSplitPanelChildInfo : SilverContainerChildInfo
    {
        public int PanelIndex { get; private set; }

        /// <summary>
        /// Creates a new form child that represens a child in a split panel.
        /// </summary>
        /// <param name="panel">The index of the panel do.</param>
        /// <param name="child">The inner content.</param>
        public SilverSplitPanelChildInfo(int panel, object child) : base(child)
        {
            // The index of the split panel that holds this child.
            this.PanelIndex = panel;
        }
    }

    public class SilverSplitPanelHorizontal : SilverSplitPanelBase { }

    public class SilverSplitPanelVertical : SilverSplitPanelBase { }
}

namespace Welnotec.Designers.Forms.Containers
{
    public sealed class SilverStackChildInfo : SilverContainerChildInfo
    {
        /// <summary>
        /// Creates an instance of a child.
        /// </summary>
        /// <param name="child">The inner content.</param>
        public SilverStackChildInfo(object child) : base(child) { }
    }
}

namespace Welnotec.Designers.Forms.Containers
{
    public sealed class SilverHorizontalStack : SilverStackBase { }
}

namespace Welnotec.Designers.Forms.Containers
{
    public sealed class SilverVerticalStack : SilverStackBase { }
}

namespace Welnotec.Designers.Forms.Containers
{
    public sealed class SilverTabChildInfo : SilverContainerChildInfo
    {
        public int TabIndex { get; private set; }

        /// <summary>
        /// Creates a new form child that represens a child in a tab container.
        /// </summary>
        /// <param name="child">The inner content.</param>
        /// <param name="index">The zero-indexed tab page for this child.</param>
        public SilverTabChildInfo(object child, int index) : base(child)
        {
            // The zero-based tab page that holds this child.
            this.TabIndex = index;
        }
    }

    public sealed class DefaultTabEditorAttribute : TorveNor.Design.Properties.SelectStringEditorAttribute
    {
        public DefaultTabEditorAttribute() : base(SelectStringEditorType.DropDown) { }

        protected override string[] GetValues(object target, MemberInformation member)
        {
            SilverTabContainer container = target as SilverTabContainer;

            // Any target that is not a tab container gets an empty list, never null.
            if (container == null)
                return new string[0];

            // Headers that are null, empty or whitespace are left out, so the drop-down only
            // offers pages that have a visible name. Duplicate headers are kept as they are.
            return container.Pages.Select(p => p.Header).Where(h => !string.IsNullOrWhiteSpace(h)).ToArray();
        }
    }

    [Writable]
    public sealed class TabPageInformation : INotifyPropertyChanged
    {
        private string header = string.Empty;

        [PropertyHidden]
        internal string PageId { get; private set; }

        public TabPageInformation()
        {
            // Starts empty rather than null, and can only be set from inside this class.
            this.PageId = string.Empty;
        }

        [WritableValue]
        public string Header
        {
            get
            {
                // A null header reads back as an empty string.
                return header ?? string.Empty;
            }
            set
            {
                // An unchanged header raises no change event.
                if (header == value)
                    return;
                header = value;
                OnPropertyChanged("Header");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public override string ToString()
        {
            // A page with a blank header is listed as "n/a".
            return string.IsNullOrWhiteSpace(header) ? "n/a" : header;
        }
    }
}

namespace Welnotec.Components
{
    public class SilverTileLabel : SilverTextBlock
    {
        private string flowId;
        private SilverLabelInputData[] flowInputData = null;

        [PropertyClassification(1, "Flow ID", new string[] { "Input Data" })]
        [ElementRegistrationPickerEditor(TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementType.Flow)]
        [WritableValue]
        public string FlowId
        {
            get { return flowId; }
            set
            {
                flowId = value;
                OnPropertyChanged("FlowId");
            }
        }

        [PropertyClassification(2, "Flow Input Data", new string[] { "Input Data" })]
        [ArrayTypeEditor(true, true, false, true)]
        [WritableValue]
        public SilverLabelInputData[] FlowInputData
        {
            // Reads back an empty array when nothing is set, so callers can enumerate it without a
            // null check.
            get { return flowInputData ?? new SilverLabelInputData[0]; }
            set
            {
                flowInputData = value;
                OnPropertyChanged("FlowInputData");
            }
        }
    }

    [Writable]
    public class SilverLabelInputData : INotifyPropertyChanged
    {
        private string formDataName;

        [WritableValue]
        [PropertyHidden]
        public DecisionsType DataType { get; set; }

        [PropertyHidden]
        [WritableValue]
        public string DataName { get; set; }

        [WritableValue]
        [PropertyHidden]
        public bool DataIsList { get; set; }

        [WritableValue]
        [PropertyHidden]
        public bool DataCanBeNull { get; set; }

        [PropertyHidden]
        public DataDescription Data
        {
            get
            {
                // Data is rebuilt from the four stored fields on each read. It is null exactly
                // when DataType is null, even if a name is stored.
                return this.DataType == null ?
                    (DataDescription)null :
                    new DataDescription(DataType, DataName, DataIsList, DataCanBeNull, false);
            }

            set
            {
                // Setting null clears all four fields: the type and name become null and both
                // flags become false.
                this.DataType = value == null ? null : value.Type;
                this.DataName = value == null ? null : value.Name;
                this.DataIsList = value != null && value.IsList;
                this.DataCanBeNull = value != null && value.CanBeNull;
                // Only InputName is announced, because it and InputIsList are the shown values
                // derived from these fields.
                this.OnPropertyChanged("InputName");
            }
        }

        [PropertyClassification(1, "Flow Input Name", new string[] { "Flow Input" })]
        [ReadonlyEditor]
        public string InputName
        {
            // A blank or whitespace name shows as "[not set]".
            get { return string.IsNullOrWhiteSpace(this.DataName) ? "[not set]" : this.DataName; }
            // The setter does nothing; it exists only so the read-only editor can bind to this
            // property.
            set { }
        }

        [PropertyClassification(2, "Is List", new string[] { "Flow Input" })]
        [ReadonlyEditor]
        public bool InputIsList
        {
            get { return this.DataIsList; }
            // The setter does nothing; the value always comes from DataIsList.
            set { /* ignored */ }
        }

        [PropertyClassification(3, "Form Data", new string[] { "Source" })]
        [PropertyEditor("Decisions.Silverlight.UI.Forms.FormRuleDataSelectorEditor,Decisions.SL.UI, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [WritableValue]
        public string FormDataName
        {
            get { return this.formDataName; }
            set
            {
                // Skips an unchanged value so no change event is raised for it.
                if (this.formDataName == value)
                    return;
                this.formDataName = value;
                OnPropertyChanged("FormDataName");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public override string ToString()
        {
            // Shows the same text as InputName, so an unset input lists as "[not set]".
            return string.Format("{0}", this.InputName);
        }
    }

    public enum SilverComboInputDataType
    {
        [Description("From Form Control")]
        FormControl,
        [Description("Expose as Form Input")]
        FormInput,
        [Description("Typed Text")]
        TypedInText
    }
}

namespace Welnotec.Designers.Forms.Containers
{
    public sealed class SilverWizardChildInfo : SilverContainerChildInfo
    {
        public double Left { get; private set; }
        public double Top { get; private set; }

        /// <summary>
        /// Creates a new form child that represents an item in the wizard.
        /// </summary>
        /// <param name="child">The inner content.</param>
        /// <param name="left">The X-location of this child.</param>
        /// <param name="top">The Y-location of this child.</param>
        public SilverWizardChildInfo(object child, double left, double top) : base(child)
        {
            // The child's position in the wizard, stored as given.
            this.Left = left;
            this.Top = top;
        }
    }
}

#endif
namespace Welnotec.Components.Page.ReportViewer
{
#if WELNOTEC010_COPIES // copies: built from ZalvoVia/src/Welnotec (ComponentEnums.cs, PageEnums.cs, a file per class) and ZalvoVia/src/Decisions
    public class TextOutputReportViewer : ReportViewerPart
    {
    }
#endif

    /// <summary>
    /// This is a flags enum, so views are combined with bitwise OR. The lowest value used is 1
    /// &lt;&lt; 1, which is 2, and Cells and Calendar are placed on bits 8 and 7.
    /// </summary>
    [Flags]
    public enum Views
    {
        [Browsable(false)]
        None = 0,
        Data = 1 << 1,
        Matrix = 1 << 2,
        Charts = 1 << 3,
        Tiles = 1 << 4,
        Blurb = 1 << 5,
        Text = 1 << 6,
        Cells = 1 << 8,
        Calendar = 1 << 7
    }

    /// <summary>
    /// Each value equals its flag in Views, so a drill view can be cast to Views and back. For
    /// example, Grid is Views.Data, which is 2.
    /// </summary>
    public enum DataDrillView
    {
        Grid = Views.Data,
        Blurb = Views.Blurb,
        Text = Views.Text
    }

    public enum ViewSwitchMode
    {
        Button,
        Menu,
        Tabs
    }

    public enum ShowFiltersMode
    {
        [Description("Dialog")]
        Form,
        [Description("Inline Start Opened")]
        InlineStartOpen,
        [Description("Inline Start Closed")]
        InlineStartClosed
    }

    public enum OptionShowMode
    {
        Button,
        Menu,
        None
    }

    /// <summary>
    /// These are flags, so several report sources can be picked at once. For example, CurrentFolder
    /// with RootFolder is 2 plus 8, which is 10.
    /// </summary>
    [Flags]
    public enum PickReportSource
    {
        [Browsable(false)]
        None = 0,
        [Description("Current")]
        CurrentFolder = 1 << 1,
        [Description("Default")]
        DefaultFolder = 1 << 2,
        [Description("Root")]
        RootFolder = 1 << 3
    }

    public enum SettingsSaveMode
    {
        [Description("For current folder")]
        CurrentFolder,
        [Description("For current view in any folder")]
        CurrentView,
        No
    }

    public enum ShowSnapshotMode
    {
        No,
        AllowSelection,
        NewerThen
    }

    /// <summary>
    /// Each mode is a combination of Views flags. For example, DataAndMatrix is Data (2) plus
    /// Matrix (4), which is 6, and MatrixAndCharts is 4 plus 8, which is 12.
    /// </summary>
    public enum ReportViewMode
    {
        Data = Views.Data,
        Matrix = Views.Matrix,
        [Description("Data and Matrix")]
        DataAndMatrix = Views.Data | Views.Matrix,
        Charts = Views.Charts,
        [Description("Data and Charts")]
        DataAndCharts = Views.Data | Views.Charts,
        [Description("Matrix and Charts")]
        MatrixAndCharts = Views.Matrix | Views.Charts,
        [Description("Data, Matrix and Charts")]
        All = Views.Charts | Views.Matrix | Views.Data | Views.Calendar | Views.Text | Views.Blurb,
    }

    public enum OutputMode
    {
        Grid,
        Text,
        Blurb,
        [Browsable(false)]
        None
    }
}

#if WELNOTEC010_COPIES // copies: built from ZalvoVia/src/Welnotec (ComponentEnums.cs, PageEnums.cs, a file per class) and ZalvoVia/src/Decisions
namespace Welnotec.Components.Page.Charts
{
    public enum ChartDataSourceMode
    {
        [Description("Use report subtotals")]
        Report,
        [Description("Use matrix")]
        Matrix
    }
}

namespace Welnotec.Components.Page
{
    /// <summary>
    /// Marked obsolete, so the compiler warns wherever it is used.
    /// </summary>
    [Obsolete("The new ImageInfo object should be used for storing images.")]
    public enum ImageSource
    {
        Url,
        Image,
        ImageDocument
    }
}

namespace Welnotec.Components.Page
{
    using System.Collections.Generic;
    using System.Dynamic;
    using TorveNor.Design.Properties;
    using Decisions.Silverlight.UI.Controls;

    public class SystemInformationPart : SilverPart
    {
    }

    public enum ShowCommentsOptions
    {
        DefaultComment,
        QuickComment,
        AllowAddDoc
    }

    public enum PageInput
    {
        PageName,
        PageId
    }
}

namespace Welnotec.Components.Page.Tagging
{
    using System.Collections.Generic;
    using System.Dynamic;
    using Decisions.Silverlight.UI.Controls;
    using Welnotec.Components.Page;
    public class TagBrowser : SilverPart
    {
    }
}

#endif
namespace Welnotec.Components.Page.Components
{
    public enum ButtonType
    {
        [Description("Link")]
        Link,
        [Description("Button")]
        Button,
        [Description("Image Button")]
        Image,
        [Description("Action Button : Primary")]
        PrimaryActionButton,
        [Description("Action Button : Secondary")]
        SecondaryActionButton
    }
}

#if WELNOTEC010_COPIES // copies: built from ZalvoVia/src/Welnotec (ComponentEnums.cs, PageEnums.cs, a file per class) and ZalvoVia/src/Decisions
namespace Welnotec.Components.Page
{
    public enum FolderButtonType
    {
        Menu,
        Primary,
        Secondary
    }
}

namespace Welnotec.Components.Page
{
    public enum ActionButtonOverrideType
    {
        KeepOriginal,
        Primary,
        Secondary
    }
}

namespace Welnotec.Components.Page
{
    using System;
    using System.Collections.Generic;
    using System.Dynamic;

    using Welnotec.Components.Page;
    using Decisions.Silverlight.UI.Controls;

    public class UserTimeZonePart : SilverPart
    {
    }
}

namespace Decisions.Silverlight.UI.Controls
{
    public enum SilverPartType
    {
        BaseContent = 0,
        Container = 1,
        Child = 2,
        Chromeless = 3
    }
}

namespace Decisions.Silverlight.UI.Controls.Matrix
{
    using System.Linq;
    using System;
    using System.Collections.Generic;

    public enum MatrixCellSizeMode
    {
        [Description("Auto Size")]
        Auto,
        Stretch,
        [Description("Use Specified Minimum")]
        UseMinimum,
        [Description("Use Specified Value")]
        UseValue
    }
}

namespace Welnotec.Components
{
    using TorveNor.Design.Properties;
    using Decisions.Silverlight.UI.Controls;
    using Decisions.Silverlight.UI.Forms;
    using System.Collections.Generic;

    public enum OutputSelectionType
    {
        SingleSelect,
        MultipleSelect,
    }
}

namespace Welnotec.Components
{
    public enum StartFlowType
    {
        RunSame,
        Pick,
        GetFromData
    }

    /// <summary>
    /// Starts at 1, so zero matches no output type.
    /// </summary>
    public enum FileReferenceOutputType
    {
        Selectable = 1,
        Internal = 2,
        Url = 3
    }

    public enum FileDownloadButtonType
    {
        Link = 1,
        Button = 2
    }
}

namespace Welnotec.Components
{
    public enum GridMode
    {
        InfoOnly,
        SingleSelect,
        MultipleSelect,
        InlineEdit,
        PropertyGridEdit,
        OutputAll
    }

    public enum RowLinkType
    {
        [Description("First Column")]
        FirstColumn,
        [Description("Last Column")]
        LastColumn,
        [Description("Each Column")]
        AllColumns,
        [Description("Add Column")]
        AddColumn,
    }
}

namespace Welnotec.Components
{
    using System;
    using System.Collections.Generic;
    using System.Dynamic;
    using System.Linq;
    using System.ComponentModel;

    using Decisions.Silverlight.UI.Controls;
    using Decisions.Silverlight.UI.Forms;

    using TorveNor.Design.Properties.Attributes;
    using TorveNor.Design.Properties;
    using TorveNor.Design.Flow.Mapping;
    using TorveNor.Design.ConfigurationStorage.Attributes;
    using TorveNor.ServiceLayer;
    using Welnotec.Components.Page;
    using Welnotec.Designers.Forms.Containers;

    public enum TextType
    {
        General = 0,
        Number,
        Decimal,
        Currency,
        EmailAddress,
        SSN,
        Custom
    }

    public enum TextBehaviour
    {
        Wrap = 0,
        Clip
    }
}

namespace Welnotec.Components
{
    public enum ListInputTypeSource
    {
        Static,
        DataName,
        Flow
    }
}

namespace Welnotec.Components
{

    public enum OutputType
    {
        FileData = 1,
        FileReference = 2
    }
}

namespace Welnotec.Components
{
    /// <summary>
    /// Star is 1 and the others follow as 2 and 3, so zero matches no character.
    /// </summary>
    public enum SilverPasswordChar
    {
        Star = 1,
        Hash,
        LetterX
    }
}

namespace Welnotec.Components
{
    public enum NumericBoxOutputType
    {
        OutputAsDouble = 0,
        OutputAsInt,
        OutputAsDecimal
    }
}

namespace TorveNor.ComponentData.Overrides
{
    using System;
    using System.Collections.Generic;
    using TorveNor.Design.ConfigurationStorage.Attributes;
    using TorveNor.Design.Flow.Mapping;
    using TorveNor.Design.Flow;
    using Decisions.Silverlight.UI.Controls;
    using Decisions.Silverlight.UI.Forms;
    using TorveNor.ServiceLayer;

    public interface IViewRegistration
    {
        Dictionary<Type, string> GetViewsAreaRegistration();
    }
}

namespace Decisions.Silverlight.UI.Forms
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// The numbers are given explicitly; changing them changes how existing numbers map to these
    /// behaviours.
    /// </summary>
    public enum CustomRuleNonHandledBehavior
    {
        Ignore = 0,
        ValidationWarn = 1,
        ValidationError = 2
    }

    public enum FormCustomRuleInputType
    {
        InputData = 0,
        Form = 1
    }

    public enum FormVisibilityRuleType
    {
        [Description("Enable / Disable")]
        EnableDisable,
        [Description("Hide / Show")]
        HideShow
    }
}

namespace Decisions.Silverlight.UI.Forms
{

    using System.Collections.Generic;
    using System;
    using TorveNor.Design.Properties;
    using TorveNor.Design.Properties.Attributes;

    public interface IFormContainer
    {
        IFormComponent[] Children { get; }
    }

    public interface IFormComponent
    {
        string ComponentName { get; }
    }
}
#endif
