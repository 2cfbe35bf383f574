/*
 * Holds the design-time settings of a page part that shows reports: the report and folder it
 * opens, which of eight views can be switched to, the header buttons, per-view layout options and
 * the triggers that refresh it. Read restores these settings from a stream and converts several
 * older key layouts into the current fields. Save writes them back under the keys Read checks
 * first, and BeforeWrite sets the format number just before a write. Most setters store the value
 * and raise change notices for the property and for derived flags that depend on it. A change to
 * the view selection re-checks the default view and print view names. Export turns the settings
 * and the runtime state into one export element, and GetElementUsages reports the report and
 * folder the part refers to.
 */
namespace Welnotec.Components.Page.ReportViewer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TorveNor.Design;
    using TorveNor.Design.ConfigurationStorage.Attributes;
    using TorveNor.Design.Properties;
    using TorveNor.Design.Properties.Attributes;
    using TorveNor.Design.ConfigurationStorage;
    using Welnotec.Controls.ReportDesigner;
    using TorveNor.Design.Page;
    using Decisions.Silverlight.UI.Controls;
    using TorveNor.Design.Page.Layouts;
    using Decisions.Silverlight.UI.Controls.Matrix;
    using TorveNor.Design.Report;
    using TorveNor.ServiceLayer.Actions;
    using TorveNor.ServiceLayer.Services.ContextData;
    using TorveNor.ServiceLayer.Services.Folder;
    using TorveNor.ServiceLayer.Utilities;

    /// <summary>
    /// Declares the category groups that the property classifications below refer to by name:
    /// Report Setup, Behavior, View and View/General carry the ordering numbers 0 to 3, and
    /// Behavior and View are also marked with CategoryInDialog.
    /// </summary>
    [CategoryInDialog(new string[] { "Behavior" })]
    [CategoryClassification(3, new string[] { "View", "General" })]
    [CategoryClassification(1, new string[] { "Behavior" })]
    [CategoryClassification(0, new string[] { "Report Setup" })]
    [CategoryClassification(2, new string[] { "View" })]
    [CategoryInDialog(new string[] { "View" })]
    public class ReportViewerPart : SilverPart, IBeforeWrite, IWritable, IPrintExport, IElementLinkProvider
    {
        #region Constants

        // Print view tokens. Export compares the runtime "SelectedView" value against the Matrix,
        // Cells and Calendar tokens by exact string equality. The chart mask holds a {0} format
        // placeholder.
        internal const string PRINT_VIEW_DEFAULT = "[Default]";
        internal const string PRINT_VIEW_DATA_GRID = "[Data Grid]";
        internal const string PRINT_VIEW_MATRIX = "[Matrix]";
        internal const string PRINT_VIEW_BLURB = "[Blurb]";
        internal const string PRINT_VIEW_TEXT = "[Text]";
        internal const string PRINT_VIEW_CELLS = "[Cells]";
        internal const string PRINT_VIEW_CALENDAR = "[Calendar]";
        internal const string PRINT_VIEW_CHART_MASK = "Chart: {0}";
        internal const string PRINT_VIEW_DESIGNER_DEFAULT = "[Designer Default]";
        // Serves as the first entry of both view name lists and as the "default" choice of the
        // three-state bool editors. A defaultView equal to this text is not a selected view name,
        // so DefaultView maps it to Views.None.
        private const string DEFAULT_STRING = "Use Designer Settings";
        private const string ReportSetupCategoryName = "Report Setup";
        private const string BehaviorCategoryName = "Behavior";
        private const string ViewsCategoryName = "View";
        private const string ActionsCategoryName = "Actions";
        private const string HeaderCategoryName = "Header";
        // All eight view flags combined. This is the same set the reportViews field starts with.
        private const Views DefaultReportViews = Views.Data | Views.Matrix | Views.Charts | Views.Tiles | Views.Blurb | Views.Text | Views.Cells | Views.Calendar;

        #endregion

        #region PRIVATE fields

        // These initializers are the values a newly created part starts with. Read overwrites only
        // the values it finds in the stream, plus the few it explicitly resets to a fallback when
        // their key is absent.
        private bool showSearch = true;
        private ViewSwitchMode viewSwitchMode = ViewSwitchMode.Button;
        private ShowSnapshotMode showSnapshotMode = ShowSnapshotMode.No;
        private TimeSpan snapshotTimespan = new TimeSpan(0);
        private bool showGroupActionsButton = true;
        private bool allowReportSelection = true;
        private bool getParametersFromPage = true;
        // Default text shown while loading. BusyIndicatorText exposes it, and the property is
        // grouped under the ShowBusyIndicator setting.
        private string busyIndicatorText = "Loading...";
        private ShowFiltersMode showFiltersMode = ShowFiltersMode.InlineStartOpen;
        private NavigateBehavior gridModeNavigateBehavior = NavigateBehavior.Portal;
        private bool allowFiltering = true;
        private SettingsSaveMode saveGridSettingsMode = SettingsSaveMode.CurrentView;
        private SettingsSaveMode filtersSettingsMode = SettingsSaveMode.No;
        private string noDataMessage = "No data to display";
        private PreviewDisplayMode previewDisplayMode = PreviewDisplayMode.Outside;
        // NaN means no width has been set. Because NaN never equals itself, the equality check in
        // the PreviewWidth setter never returns early while the width is NaN.
        private double previewWidth = double.NaN;
        private double previewHeight = 100;
        private double actionHeight = 100;
        private bool previewShowActions = true;
        private string busName = "SelectionBus";
        private bool gridModeShowLinkOnHover = true;
        private bool textModeShowLinkOnHover = true;
        private int matrixMaxRows = 100;
        private int matrixMaxColumns = 100;
        private string rootFolderLabel = "Browse All Reports";
        // Starts at the current format number (4). ViewSwitchMode reads it to decide whether Tabs
        // is still accepted.
        private int version = ReportViewerVersion;

        // Fields without an initializer start at the type default: false, zero, null, or the enum
        // member with value 0. Getters such as RowsPerPage and DisplayColumns replace these zero
        // values with a usable minimum.
        private OptionShowMode showRefreshButton;
        private OptionShowMode showExportButton;
        private OptionShowMode showFavoriteButton;
        private OptionShowMode showRteButton;
        private OptionShowMode showReportSaveButton;
        private OptionShowMode showChartButtonsMode;
        private bool hideSilverpartHeader;
        private bool? toolbarMode;
        private SettingsSaveMode saveSelectedReport;
        private bool showBusyIndicator;
        private bool keepSearchOpen;
        private string settingsIdPart;
        private bool? usePaging;
        private int rowsPerPage;
        private bool? canAddColumns;
        private bool saveGridSelectedRow;
        private int displayColumns;
        private bool? showConfirmationDialog;
        private bool? limitMatrixRowsAndColumns;
        // Stays 0 (no flags) until it is assigned. When the stream has no "_pickReportSource" key,
        // Read sets Current, Default and Root.
        private PickReportSource pickReportSource;
        private bool filterActions;
        private string[] actionCategoriesToShow;
        private bool filterActionsByName;
        private string[] actionNamesToShow;
        private bool showOnlyGroupValue;
        private bool collapseGroupsOnLoading;
        private OptionShowMode showGroupExpanderMode;
        private bool showActionBar;
        private int minPrimaryActions;
        private int minSecondaryActions;
        private MatrixCellSizeMode columnSizeMode;
        private double minimumColumnWidth;
        private double columnDesiredWidth;
        private MatrixCellSizeMode rowSizeMode;
        private double minimumRowHeight;
        private double rowDesiredHeight;
        private MatrixCellSizeMode itemSizeMode;
        private double itemWidth;
        private double itemHeight;
        private int itemsAcrossIntersection;
        private bool showCellsActionBar;
        private int cellsMinPrimaryActions;
        private int cellsMinSecondaryActions;
        private bool allowCellsGroupCollapse;
        private bool autoRefresh;
        private TimeSpan autoRefreshInterval;
        private bool refreshReportByFolderAndKey;
        private bool refreshReportByKey;
        private string[] refreshReportKeys;
        #endregion

        #region IBeforeWrite Members

        // The stored format number of the part. It is hidden from the property grid and written as
        // a WritableValue.
        [WritableValue]
        [PropertyHidden]
        public int Version { get => version; set => version = value; }

        // The current format number. BeforeWrite writes it into Version, and the ViewSwitchMode
        // setter compares version against 4.
        const int ReportViewerVersion = 4;

        // Runs before a write, so every saved part is stamped with the current format number,
        // whatever value was read in earlier.
        void IBeforeWrite.BeforeWrite()
        {
            Version = ReportViewerVersion;
        }
        #endregion

        // Restores settings in a fixed order. Base values come first, then the view set, which
        // must be known before defaultView and viewToPrint are checked against the name lists
        // built from it. Each key is optional. Some keys fall back to explicit defaults when
        // missing; others keep the field's current value.
        void IWritable.Read(ReadStream stream)
        {
            // Reads the base part's values first, so the ComponentId tested just below is already
            // populated.
            base.Read(stream);

            // Settings are keyed by the component id when the stream carries one; otherwise the
            // object's ToString() text is used.
            if (stream.ContainsValue("ComponentId")) settingsIdPart = ComponentId.ToString(); else settingsIdPart = ToString();

            // A missing key resets the mode to InlineStartOpen instead of keeping whatever value
            // the field held before.
            if (stream.ContainsValue("ShowFiltersMode")) showFiltersMode = stream.GetValue<ShowFiltersMode>("ShowFiltersMode"); else showFiltersMode = ShowFiltersMode.InlineStartOpen;

            // A missing key gives CurrentFolder, while a new part's field initializer is No. A
            // stream without this key therefore ends up with CurrentFolder.
            if (stream.ContainsValue("filtersSettingsMode")) filtersSettingsMode = stream.GetValue<SettingsSaveMode>("filtersSettingsMode"); else filtersSettingsMode = SettingsSaveMode.CurrentFolder;

            // Records whether a view set was actually taken from the stream. The defaultView
            // fallback below uses this flag.
            bool found = false;
            // Migrating old View properties
            if (stream.ContainsValue("_ReportViews"))
            {
                // The current key written by Save. When it is present, the three legacy branches
                // below are skipped.
                reportViews = stream.GetValue<Views>("_ReportViews");
                found = true;
            }
            else
            if (stream.ContainsValue("ReportViews"))
            {
                // Legacy layout: a comma-separated list of view names. An OutputOption of Blurb or
                // Text overrides the list and selects only that single view.
                OutputMode om = OutputMode.Grid;
                if (stream.ContainsValue("OutputOption"))
                    om = stream.GetValue<OutputMode>("OutputOption");

                if (om == OutputMode.Blurb)
                    reportViews = Views.Blurb;
                else if (om == OutputMode.Text)
                    reportViews = Views.Text;
                else { 
                    // Spaces are stripped before splitting. For example, "Data, Matrix" becomes
                    // "Data,Matrix", then ["Data","Matrix"], and finally Views.Data |
                    // Views.Matrix.
                    string[] list = stream.GetValue<string>("ReportViews").Replace(" ",string.Empty).Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
                    Views query = Views.None;
                    foreach (var item in list)
                    {
                        // Enum.IsDefined matches enum member names exactly, including case, so
                        // unknown entries are skipped. A list with no known names leaves query at
                        // Views.None.
                        if (Enum.IsDefined(typeof(Views), item))
                            query |= (Views)Enum.Parse(typeof(Views), item, false);
                    }

                    reportViews = query;
                }

                found = true;
            }
            else
            if (stream.ContainsValue("OutputOption"))
            {
                // Legacy output option alone. Values other than Blurb or Text leave reportViews as
                // it was (all eight views for a new part) but still count as found.
                var om = stream.GetValue<OutputMode>("OutputOption");
                if (om == OutputMode.Blurb)
                    reportViews = Views.Blurb;
                else if (om == OutputMode.Text)
                    reportViews = Views.Text;
                found = true;

            }else
            if (stream.ContainsValue("ViewMode"))
            {
                // The oldest layout only keeps the numeric mode in oldViewMode. found stays false,
                // so defaultView falls back to the first available name.
                var mode = stream.GetValue<ReportViewMode>("ViewMode");
                this.oldViewMode = (int)mode;
            }

            // A stored default that is no longer among the available names is replaced by the
            // first entry of AvailableViewNames, which is always DEFAULT_STRING.
            if (stream.ContainsValue("defaultView"))
            {
                defaultView = stream.GetValue<string>("defaultView");
                if (!AvailableViewNames.Contains(defaultView))
                {
                    defaultView = AvailableViewNames[0];
                }
            }
            else
            {
                // When a migrated set has exactly one view, that view becomes the default. For
                // example, a legacy OutputOption of Text gives a default of "Text List". Otherwise
                // the designer-settings entry is used.
                if (found && SelectedReportViews.Length == 1)
                    defaultView = SelectedReportViews[0];
                else
                    defaultView = AvailableViewNames[0];
            }

            // A stored print view that is no longer available falls back to "Current View". When
            // the key is missing, the field keeps its current value.
            if (stream.ContainsValue("viewToPrint"))
            {
                viewToPrint = stream.GetValue<string>("viewToPrint");
                if (!AvailablePrintViewNames.Contains(viewToPrint))
                {
                    viewToPrint = AvailablePrintViewNames[0];
                }
            }

            // Legacy boolean: true maps to CurrentFolder and false to No. The newer
            // SaveGridSettingsMode key wins whenever it is also present.
            if (stream.ContainsValue("AllowSettingsPersitance"))
            {
                var oldValue = stream.GetValue<bool>("AllowSettingsPersitance");
                if (!stream.ContainsValue("SaveGridSettingsMode"))
                    saveGridSettingsMode = oldValue ? SettingsSaveMode.CurrentFolder : SettingsSaveMode.No; else
                    saveGridSettingsMode = stream.GetValue<SettingsSaveMode>("SaveGridSettingsMode");
            }else
            if (stream.ContainsValue("SaveGridSettingsMode")) saveGridSettingsMode = stream.GetValue<SettingsSaveMode>("SaveGridSettingsMode");

            // These three keep their current value when the key is absent, unlike dataDrillView
            // just below, which is reset to Grid.
            if (stream.ContainsValue("_gridModeNavigateBehavior")) gridModeNavigateBehavior = stream.GetValue<NavigateBehavior>("_gridModeNavigateBehavior");
            if (stream.ContainsValue("_gridModeShowLinkOnHover")) gridModeShowLinkOnHover = stream.GetValue<bool>("_gridModeShowLinkOnHover");
            if (stream.ContainsValue("_textModeShowLinkOnHover")) textModeShowLinkOnHover = stream.GetValue<bool>("_textModeShowLinkOnHover");
            

            if (stream.ContainsValue("_dataDrillView")) dataDrillView = stream.GetValue<DataDrillView>("_dataDrillView"); else
                dataDrillView = DataDrillView.Grid;

            if (stream.ContainsValue("_saveGridSelectedRow")) saveGridSelectedRow = stream.GetValue<bool>("_saveGridSelectedRow");

            // Without a stored value, all three sources (current, default and root folder) are
            // enabled. This is the same mask as DefaultPickReportSource.
            if (stream.ContainsValue("_pickReportSource"))
            {
                pickReportSource = stream.GetValue<PickReportSource>("_pickReportSource");
            }
            else
            {
                pickReportSource = PickReportSource.CurrentFolder | PickReportSource.DefaultFolder | PickReportSource.RootFolder;
            }

            // Legacy button mode: any value other than None turns search on. The "_showSearch"
            // check that follows runs afterwards, so the newer key wins when both exist.
            if (stream.ContainsValue("ShowFilterButton"))
            {
                showSearch = stream.GetValue<OptionShowMode>("ShowFilterButton") != OptionShowMode.None;
            }

            if (stream.ContainsValue("_showSearch"))
            {
                showSearch = stream.GetValue<bool>("_showSearch");
            }

            if (stream.ContainsValue("_intervalBetweenEvents"))
            {
                intervalBetweenEvents = stream.GetValue<TimeSpan>("_intervalBetweenEvents");
            }

            if (stream.ContainsValue("_refreshReportByFolder"))
            {
                refreshReportByFolder = stream.GetValue<bool>("_refreshReportByFolder");
            }

            // Defaults to 1 when missing, which matches the minimum the ItemsAcrossIntersection
            // getter enforces.
            if (stream.ContainsValue("_itemsAcrossIntersection"))
            {
                itemsAcrossIntersection = stream.GetValue<int>("_itemsAcrossIntersection");
            }
            else
                itemsAcrossIntersection = 1;

            if (stream.ContainsValue("_showDefaultReportList"))
            {
                showDefaultReportList = stream.GetValue<bool>("_showDefaultReportList");
            }
            else
                showDefaultReportList = false;

            // The current key is stored exactly as read, without passing through the setter's Tabs
            // check. Only the legacy key below converts Tabs to Button.
            if (stream.ContainsValue("_viewSwitchMode"))
            {
                viewSwitchMode = stream.GetValue<ViewSwitchMode>("_viewSwitchMode");
            }
            else
            if (stream.ContainsValue("ViewSwitchMode"))
            {
                var vsm = stream.GetValue<ViewSwitchMode>("ViewSwitchMode");
                if (vsm == ViewSwitchMode.Tabs)
                {
                    // Tabs are no more
                    viewSwitchMode = ViewSwitchMode.Button;
                }
                else
                    viewSwitchMode = vsm;
            }

            // When the key is missing, the label keeps its "Browse All Reports" initializer.
            if (stream.ContainsValue("_rootFolderLabel")) rootFolderLabel = stream.GetValue<string>("_rootFolderLabel");
        }

        // Writes the base values, then these settings under the same keys Read checks first. A
        // save followed by a read therefore restores them without going through the migration
        // branches.
        void IWritable.Save(WriteStream stream)
        {
            base.Save(stream);
            stream.Add("ShowFiltersMode", showFiltersMode);
            // Written under the underscore key, so the next Read takes its first view branch.
            stream.Add("_ReportViews", reportViews);
            stream.Add("SaveGridSettingsMode", saveGridSettingsMode);
            stream.Add("_gridModeNavigateBehavior", gridModeNavigateBehavior);
            stream.Add("_gridModeShowLinkOnHover", gridModeShowLinkOnHover);
            stream.Add("_textModeShowLinkOnHover", textModeShowLinkOnHover);
            // The default and print views are stored as display names, not flags. Read checks them
            // against the current name lists.
            stream.Add("defaultView", defaultView);
            stream.Add("viewToPrint", viewToPrint);
            stream.Add("_dataDrillView", dataDrillView);
            stream.Add("_saveGridSelectedRow", saveGridSelectedRow);
            stream.Add("_pickReportSource", pickReportSource);
            stream.Add("filtersSettingsMode", filtersSettingsMode);
            stream.Add("_showSearch", showSearch);
            stream.Add("_intervalBetweenEvents", intervalBetweenEvents);
            stream.Add("_refreshReportByFolder", refreshReportByFolder);
            stream.Add("_itemsAcrossIntersection", itemsAcrossIntersection);
            stream.Add("_showDefaultReportList", showDefaultReportList);
            stream.Add("_viewSwitchMode", viewSwitchMode);
            stream.Add("_rootFolderLabel", rootFolderLabel);
        }

        // Notifies listeners only on a real change. GetElementUsages reports a non-blank value as
        // a "Folder" usage.
        [PropertyClassification(2, "Default Folder", new string[] { "Report Setup" })]
        [WritableValue]
        [FolderPickerEditor]
        public virtual string DefaultFolderID
        {
            get => defaultFolderID;
            set
            {
                if (defaultFolderID == value)
                    return;
                defaultFolderID = value;
                OnPropertyChanged("DefaultFolderID");
            }
        }

        // Also notifies IsNoControlVisible, because that derived value depends on whether a
        // default report is set.
        [PropertyClassification(1, "Default Report", new string[] { "Report Setup" })]
        [ReportPickerEditor]
        [WritableValue]
        public virtual string DefaultReportID
        {
            get => defaultReportId;
            set
            {
                if (defaultReportId == value)
                    return;
                defaultReportId = value;
                OnPropertyChanged("DefaultReportID");
                OnPropertyChanged("IsNoControlVisible");
            }
        }

        

        // When this is on and DefaultReportID is blank, Export looks up the folder's default
        // report instead. The value is persisted through Save under "_showDefaultReportList".
        [PropertyClassification(2, "Show Default Report List", new string[] { "Behavior", "Settings" })]
        public virtual bool ShowDefaultReportList
        {
            get => showDefaultReportList;
            set
            {
                if (showDefaultReportList == value)
                    return;
                showDefaultReportList = value;
                OnPropertyChanged("ShowDefaultReportList");
                return;
            }
        }

        // Looks up the folder's view data for the current user and returns the id of its default
        // report with the lowest Order. It returns an empty string when the folder data or its
        // default report list is empty or null.
        private String GetDefaultFolderReportId(string folderId)
        {
            var folderService = FolderService.Instance;
            var folderData = folderService.GetFolderViewData(UserContextHolder.GetCurrent(), folderId, new EntityActionType[1]);

            if (folderData != null)
            {
                // A null report list is treated as empty. For example, entries with Order 3, 1 and
                // 2 yield the entry with Order 1. OrderBy keeps the original order among equal
                // Order values.
                var defaultReport = (folderData.DefaultReports ?? new DefaultFolderReport[0])
                .OrderBy(item => item.Order).FirstOrDefault();

                if (defaultReport != null)
                {
                    return defaultReport.ReportId;
                }
            }

            return string.Empty;
        }

        [WritableValue]
        [PropertyHidden]
        public virtual string DefaultReportName { get; set; }

        // No equality check: every assignment notifies ReportViews, AreChartButtonsVisible and all
        // view-availability properties, and re-checks the default and print views.
        [PropertyHidden]
        public Views ReportViews { get => reportViews;
            set { 
                reportViews = value;
                OnPropertyChanged("ReportViews");
                OnPropertyChanged("AreChartButtonsVisible");
                RaiseViewsAvailabilityChanged();
            }
        }

        // Translates between the view flags and the display names used by the property editor.
        // "Rich Text", "Text List" and "Layout Based View" stand for Blurb, Text and Cells.
        [PropertyClassification(4, "View Mode", new string[] { "View" })] 
        [EnumList(typeof(Views), Sort = false)]
        public string[] SelectedReportViews { 
            get{
                // Names are listed in a fixed order (Data, Matrix, Charts, Tiles, Rich Text, Text
                // List, Layout Based View, Calendar) whatever order they were chosen in. Both name
                // lists and the Read fallbacks take element 0 from this order.
                List<string> views = new List<string>();
                if ((ReportViews & Views.Data) == Views.Data) views.Add("Data");
                if ((ReportViews & Views.Matrix) == Views.Matrix) views.Add("Matrix");
                if ((ReportViews & Views.Charts) == Views.Charts) views.Add("Charts");
                if ((ReportViews & Views.Tiles) == Views.Tiles) views.Add("Tiles");
                if ((ReportViews & Views.Blurb) == Views.Blurb) views.Add("Rich Text");
                if ((ReportViews & Views.Text) == Views.Text) views.Add("Text List");
                if ((ReportViews & Views.Cells) == Views.Cells) views.Add("Layout Based View");
                if ((ReportViews & Views.Calendar) == Views.Calendar) views.Add("Calendar");
                return views.ToArray(); 
            }
            set {
                // A null array is ignored and leaves the views unchanged. An empty array clears
                // all flags.
                if (value != null)
                {
                    // Builds the mask from exact name matches. For example, {"Charts","Rich Text"}
                    // gives Views.Charts | Views.Blurb, and unknown names add nothing.
                    int v = 0;
                    if (value.Contains("Data"))
                        v |= (int)Views.Data;
                    if (value.Contains("Matrix"))
                        v |= (int)Views.Matrix;
                    if (value.Contains("Charts"))
                        v |= (int)Views.Charts;
                    if (value.Contains("Tiles"))
                        v |= (int)Views.Tiles;
                    if (value.Contains("Rich Text"))
                        v |= (int)Views.Blurb;
                    if (value.Contains("Text List"))
                        v |= (int)Views.Text;
                    if (value.Contains("Layout Based View"))
                        v |= (int)Views.Cells;
                    if (value.Contains("Calendar"))
                        v |= (int)Views.Calendar;

                    // Goes through the ReportViews setter, which already re-checks availability.
                    // The explicit call after the notification therefore runs that check a second
                    // time.
                    ReportViews = (Views)v; 
                    OnPropertyChanged("SelectedReportViews");
                    RaiseViewsAvailabilityChanged();
                }
            }
        }

        // Each of these derived flags tests one view bit. RaiseViewsAvailabilityChanged notifies
        // all of them, because none has a setter of its own.
        [PropertyHidden]
        public bool IsGridViewEnabled { get { return (ReportViews & Views.Data) == Views.Data; } }
        [PropertyHidden]
        public bool IsChartViewEnabled { get { return (ReportViews & Views.Charts) == Views.Charts; } }
        [PropertyHidden]
        public bool IsMatrixViewEnabled { get { return (ReportViews & Views.Matrix) == Views.Matrix; } }
        [PropertyHidden]
        public bool IsBlurbViewEnabled { get { return (ReportViews & Views.Blurb) == Views.Blurb; } }
        [PropertyHidden]
        public bool IsTextViewEnabled { get { return (ReportViews & Views.Text) == Views.Text; } }
        [PropertyHidden]
        public bool IsTileViewEnabled { get { return (ReportViews & Views.Tiles) == Views.Tiles; } }
        [PropertyHidden]
        public bool IsCalendarViewEnabled { get { return (ReportViews & Views.Calendar) == Views.Calendar; } }
        [PropertyHidden]
        public bool IsCellsViewEnabled { get { return (ReportViews & Views.Cells) == Views.Cells; } }

        // Called whenever the view set changes. It notifies the eight view flags, repairs the
        // default and print view names so they stay inside their lists, then notifies the name
        // lists and their editors.
        private void RaiseViewsAvailabilityChanged()
        {
            OnPropertyChanged("IsGridViewEnabled");
            OnPropertyChanged("IsMatrixViewEnabled");
            OnPropertyChanged("IsChartViewEnabled");
            OnPropertyChanged("IsBlurbViewEnabled");
            OnPropertyChanged("IsTextViewEnabled");
            OnPropertyChanged("IsTileViewEnabled");
            OnPropertyChanged("IsCalendarViewEnabled");
            OnPropertyChanged("IsCellsViewEnabled");

            // This fallback uses the first selected view, or the designer setting when no view
            // is selected, whenever the current default is no longer available.
            if (!AvailableViewNames.Contains(defaultView))
            {
                defaultView = SelectedReportViews.Length > 0 ? SelectedReportViews[0] : AvailableViewNames[0];
            }

            // "Current View" is always element 0 of the print list, so an unavailable print view
            // resets to it.
            if (!AvailablePrintViewNames.Contains(viewToPrint))
            {
                viewToPrint = AvailablePrintViewNames[0];
            }

            OnPropertyChanged("DefaultViewName");
            OnPropertyChanged("TabToPrint");
            OnPropertyChanged("AvailableViewNames");
            OnPropertyChanged("AvailablePrintViewNames");
        }

        // The designer-settings entry comes first, then the selected views in flag order. Element
        // 0 therefore always exists, even when no view is selected.
        [PropertyHidden]
        public string[] AvailableViewNames { get
            {
                List<string> names = new List<string>();
                names.Add(DEFAULT_STRING);
                names.AddRange(SelectedReportViews);
                return names.ToArray();
            } 
        }


        // Stores the name as given, with no check against AvailableViewNames. The check happens in
        // Read and RaiseViewsAvailabilityChanged.
        [SelectStringEditor("AvailableViewNames", SelectStringEditorType.Dropdown, true, SortValues = false, IgnoreNulls = true)]
        [PropertyClassification(5, "Default View", new string[] { "View" })]
        public string DefaultViewName {
            get{ return defaultView; }
            set {
                defaultView = value;
                OnPropertyChanged("DefaultViewName");
                OnPropertyChanged("DefaultView");
            }
        }

        // Returns Views.None for DEFAULT_STRING or any name that is not currently selected.
        // Otherwise it returns the single flag for that name.
        [PropertyHidden]
        public Views DefaultView {
            get { 
                if (!SelectedReportViews.Contains(defaultView))
                {
                    return Views.None;
                }else
                return GetAvailableViewsByName(defaultView);
            }
        }

        // Maps a display name to its flag only when that view is enabled. For example, "Matrix"
        // with the Matrix bit cleared gives Views.None.
        private Views GetAvailableViewsByName(string viewName)
        {
            if (viewName == "Data" && IsGridViewEnabled) return Views.Data;
            if (viewName == "Matrix" && IsMatrixViewEnabled) return Views.Matrix;
            if (viewName == "Charts" && IsChartViewEnabled) return Views.Charts;
            if (viewName == "Tiles" && IsTileViewEnabled) return Views.Tiles;
            if (viewName == "Rich Text" && IsBlurbViewEnabled) return Views.Blurb;
            if (viewName == "Text List" && IsTextViewEnabled) return Views.Text;
            if (viewName == "Layout Based View" && IsCellsViewEnabled) return Views.Cells;
            if (viewName == "Calendar" && IsCalendarViewEnabled) return Views.Calendar;
            return Views.None;
        }

        // Maps a display name to its flag whether or not that view is enabled. Unknown names give
        // Views.None.
        private Views GetViewsByName(string viewName)
        {
            if (viewName == "Data") return Views.Data;
            if (viewName == "Matrix") return Views.Matrix;
            if (viewName == "Charts") return Views.Charts;
            if (viewName == "Tiles") return Views.Tiles;
            if (viewName == "Rich Text") return Views.Blurb;
            if (viewName == "Text List") return Views.Text;
            if (viewName == "Layout Based View") return Views.Cells;
            if (viewName == "Calendar") return Views.Calendar;
            return Views.None;
        }
        // Maps the report's own view kind to the matching flag: Grid maps to Data, Chart to Charts
        // and TileView to Tiles. Any other value gives Views.None.
        private Views GetViewByReportView(ReportView reportView)
        {
            if (reportView == ReportView.Grid) return Views.Data;
            if (reportView == ReportView.Matrix) return Views.Matrix;
            if (reportView == ReportView.Chart) return Views.Charts;
            if (reportView == ReportView.TileView) return Views.Tiles;
            if (reportView == ReportView.Blurb) return Views.Blurb;
            if (reportView == ReportView.Text) return Views.Text;
            if (reportView == ReportView.Cells) return Views.Cells;
            if (reportView == ReportView.Calendar) return Views.Calendar;
            return Views.None;
        }

        [PropertyClassification(6, "Data Drill View", new string[] { "View" })]
        public DataDrillView DataDrillView
        {
            get => dataDrillView;
            set
            {
                dataDrillView = value;
                OnPropertyChanged("DataDrillView");
            }
        }

        // Element 0 of the print view list, and the field's initial value.
        const string CURRENT_VIEW = "Current View";

        // Print choices are "Current View", the designer-settings entry, then the selected view
        // names.
        [PropertyHidden]
        public string[] AvailablePrintViewNames
        {
            get
            {
                List<string> names = new List<string>();
                names.Add(CURRENT_VIEW);
                names.Add(DEFAULT_STRING);
                names.AddRange(SelectedReportViews);
                return names.ToArray();
            }
        }

        // Null or empty input keeps the previous print view, but the change notice is still
        // raised.
        [PropertyClassification(6, "View to Print", new string[] { "View" })]
        [SelectStringEditor("AvailablePrintViewNames", SelectStringEditorType.Dropdown, true, SortValues = false, IgnoreNulls = true)]
        public string TabToPrint
        {
            get { return viewToPrint; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    viewToPrint = value;
                OnPropertyChanged("TabToPrint");
            }
        }

        // String bridge for the dropdown. Only "Button" and "Menu" change the mode; any other text
        // is ignored. The getter returns the enum member's name.
        [PropertyClassification(8, "View Switch Mode", new string[] { "View" })]
        [SelectStringEditor(new string[] { "Button", "Menu" }, SelectStringEditorType.Dropdown, false, IgnoreNulls = true)]
        public string ViewsChangeMode {
            get {
                return Enum.GetName(typeof(ViewSwitchMode), this.ViewSwitchMode);
            }
            set
            {
                if (value == "Button")
                    this.ViewSwitchMode = ViewSwitchMode.Button;
                else
                  if (value == "Menu")
                    this.ViewSwitchMode = ViewSwitchMode.Menu;
            }
        }

        // While the format number is below 4, Tabs is converted to Button. Equal values return
        // before any notice is raised.
        [PropertyHidden]
        public ViewSwitchMode ViewSwitchMode
        {
            get { return viewSwitchMode; }
            set
            {
                if (version < 4)
                {
                    // Tabs are no more
                    if (value == ViewSwitchMode.Tabs)
                        value = ViewSwitchMode.Button;
                }

                if (viewSwitchMode == value)
                    return;

                viewSwitchMode = value;

                OnPropertyChanged("ViewSwitchMode");
            }
        }

        [PropertyClassification(7, "Save Filters", new string[] { "Behavior", "Settings" })]
        public SettingsSaveMode FiltersSettingsMode { get => filtersSettingsMode;
            set
            {
                filtersSettingsMode = value;
                OnPropertyChanged("FiltersSettingsMode");
            }
        }

        [PropertyClassification(9, "Hide Header", new string[] { "View" })]
        [WritableValue]
        public bool HideSilverpartHeader { get=> hideSilverpartHeader;
            set
            {
                hideSilverpartHeader = value;
                OnPropertyChanged("HideSilverpartHeader");
            }
        }

        // Three-state: null means "Use Designer Settings", and true or false map to "Yes" and "No"
        // in the editor. The notice is raised only on a change.
        [WritableValue]
        [PropertyHiddenByValue("HideSilverpartHeader", false, false)]
        [SilverPartPropertyEditor(DEFAULT_STRING, TRUE_STRING, FALSE_STRING)]
        [PropertyClassification(10, "Show Header As Toolbar", new string[] { "View" })]
        public bool? ToolbarMode {
            get => toolbarMode;
            set {

                if (toolbarMode != value)
                {
                    toolbarMode = value;
                    OnPropertyChanged("ToolbarMode");
                }
            }
        }

        const string TRUE_STRING = "Yes";
        const string FALSE_STRING = "No";

        // Also notifies IsReportSelectorVisible, whose value depends on this setting.
        [PropertyHiddenByValue("HideSilverpartHeader", true, true)]
        [WritableValue]
        [PropertyClassification(1, "Show Report Selection", new string[] { "View", "Header" })]
        public bool AllowReportSelection { get => allowReportSelection;
            set
            {
                if (allowReportSelection == value)
                    return;
                allowReportSelection = value;
                OnPropertyChanged("AllowReportSelection");
                OnPropertyChanged("IsReportSelectorVisible");
                return;
            }
        }

        // No equality check. Every assignment also notifies ShowRootFolderSettings, which is
        // derived from the Root bit.
        [PropertyHidden]
        public PickReportSource PickReportSource
        {
            get => pickReportSource;
            set
            {
                pickReportSource = value;
                OnPropertyChanged("PickReportSource");
                OnPropertyChanged("ShowRootFolderSettings");
            }
        }

        // True when the Root bit is set. For example, Current|Default|Root gives true and Current
        // alone gives false.
        [PropertyHidden]
        public bool ShowRootFolderSettings => PickReportSource.RootFolder == (PickReportSource)((int)PickReportSource & (int)PickReportSource.RootFolder);

        [PropertyHiddenByValue("HideSilverpartHeader", true, true)]
        [PropertyHiddenByValue("AllowReportSelection", false, true)]
        [PropertyClassification(1, "Selection Folders", new string[] { "View", "Header" })]
        [EnumList(typeof(PickReportSource))]
        public string[] SelectedPickReportSource
        {
            // Only the Current and Root bits are exposed as names. The Default bit never appears
            // in this list.
            get
            {
                List<string> PickSource = new List<string>();
                if ((PickReportSource & PickReportSource.CurrentFolder) == PickReportSource.CurrentFolder) PickSource.Add(CurrentFolderName);
                if ((PickReportSource & PickReportSource.RootFolder) == PickReportSource.RootFolder) PickSource.Add(RootFolderName);
                return PickSource.ToArray();
            }
            set
            {
                // The whole mask is rebuilt from the names, so the Default bit is dropped. For
                // example, {"Current","Root"} turns Current|Default|Root into Current|Root.
                int PickSource = 0;
                if (value.Contains(CurrentFolderName))
                    PickSource |= (int)PickReportSource.CurrentFolder;
                if (value.Contains(RootFolderName))
                    PickSource |= (int)PickReportSource.RootFolder;

                PickReportSource = (PickReportSource)PickSource;

                OnPropertyChanged("SelectedPickReportSource");
                OnPropertyChanged("ShowRootFolderSettings");
            }
        }

        [PropertyHiddenByValue("HideSilverpartHeader", true, true)]
        [PropertyHiddenByValue("AllowReportSelection", false, true)]
        [PropertyHiddenByValue("ShowRootFolderSettings", false, true)]
        [PropertyClassification(2, "Selection Folders", new string[] { "View", "Header" })]
        public string RootFolderLabel
        {
            get => rootFolderLabel; 

            set
            {
                if (rootFolderLabel != value)
                {
                    rootFolderLabel = value;
                    OnPropertyChanged("RootFolderLabel");
                }
            }
        }

        // Display names used by SelectedPickReportSource for the Current and Root flags.
        public const string CurrentFolderName = "Current";
        public const string DefaultFolderName = "Default";
        public const string RootFolderName = "Root";

        // The same three-flag mask that Read applies when no stored value exists.
        private const PickReportSource DefaultPickReportSource = PickReportSource.CurrentFolder | PickReportSource.DefaultFolder | PickReportSource.RootFolder;

        // The stored value changes on every assignment, and a notice is raised under the name
        // "SaveSelectedReport".
        [WritableValue]
        [PropertyHiddenByValue("AllowReportSelection", false, true)]
        [PropertyClassification(3, "Save Report Selection", new string[] { "View", "Header" })]
        [PropertyHiddenByValue("HideSilverpartHeader", true, true)]
        public SettingsSaveMode SaveSelectedReportMode { get => saveSelectedReport; set
            {
                saveSelectedReport = value;
                OnPropertyChanged("SaveSelectedReport");
            }
        }

        [PropertyClassification(4, "Show Snapshots", new string[] { "View", "Header" })]
        [WritableValue]
        [PropertyHiddenByValue("HideSilverpartHeader", true, true)]
        public ShowSnapshotMode ShowSnapshots
        {
            get { return showSnapshotMode; }
            set
            {
                if (showSnapshotMode == value)
                    return;

                showSnapshotMode = value;
                OnPropertyChanged("ShowSnapshots");
            }
        }

        // Grouped with ShowSnapshots. The zero TimeSpan initializer applies until a value is
        // assigned or read.
        [PropertyHiddenByValue("ShowSnapshots", ShowSnapshotMode.NewerThen)]
        [PropertyHiddenByValue("HideSilverpartHeader", true, true)]
        [WritableValue]
        [PropertyClassification(5, "Snapshot TimeSpan", new string[] { "View", "Header" })]
        public TimeSpan SnapshotTimespan
        {
            get => snapshotTimespan;
            set
            {
                snapshotTimespan = value;
                OnPropertyChanged("SnapshotTimespan");
            }
        }

        // The header button options below share one pattern: return early on an equal value,
        // otherwise store it and notify both the option and the derived visibility property that
        // depends on it.
        [WritableValue]
        [PropertyHiddenByValue("HideSilverpartHeader", true, true)]
        [PropertyClassification(6, "Show Refresh As", new string[] { "View", "Header" })]
        public OptionShowMode ShowRefreshButton
        {
            get {
                return this.showRefreshButton;
            }
            set
            {
                if (showRefreshButton == value)
                    return;

                showRefreshButton = value;
                OnPropertyChanged("ShowRefreshButton");
                OnPropertyChanged("IsRefreshButtonVisible");
            }
        }

        [PropertyHiddenByValue("HideSilverpartHeader", true, true)]
        [PropertyClassification(7, "Show Export As", new string[] { "View", "Header" }), WritableValue]
        public OptionShowMode ShowExportButton
        {
            get => showExportButton; 
            set
            {
                if (showExportButton == value)
                    return;

                showExportButton = value;
                OnPropertyChanged("ShowExportButton");
                OnPropertyChanged("IsExportButtonVisible");
            }
        }

        [PropertyClassification(8, "Show Favorites As", new string[] { "View", "Header" })]
        [WritableValue]
        [PropertyHiddenByValue("HideSilverpartHeader", true, true)]
        public OptionShowMode ShowFavoriteButton {
            get => showFavoriteButton; set
            {
                if (showFavoriteButton == value)
                    return;

                showFavoriteButton = value;
                OnPropertyChanged("ShowFavoriteButton");
                OnPropertyChanged("IsFavoriteButtonVisible");
            }
        }

        [PropertyHiddenByValue("HideSilverpartHeader", true, true)]
        [WritableValue]
        [PropertyClassification(9, "Show Edit Filters As", new string[] { "View", "Header" })]
        public OptionShowMode ShowRTEButton
        {
            get { return showRteButton; }
            set
            {

                if (showRteButton == value)
                    return;

                showRteButton = value;
                OnPropertyChanged("ShowRTEButton");
                OnPropertyChanged("IsRTEButtonVisible");
            }
        }

        // Notifies two derived visibility properties, because both the save and save-as buttons
        // depend on this one option.
        [PropertyClassification(10, "Show Save Report As", new string[] { "View", "Header" })]
        [WritableValue]
        [PropertyHiddenByValue("HideSilverpartHeader", true, true)]
        public OptionShowMode ShowReportSaveButton {
            get => showReportSaveButton; 
            set
            {
                if (showReportSaveButton == value)
                    return;
                showReportSaveButton = value;
                OnPropertyChanged("ShowReportSaveButton");
                OnPropertyChanged("IsSaveReportButtonVisible");
                OnPropertyChanged("IsSaveAsReportButtonVisible");
            }
        }

        // No equality check: every assignment notifies listeners.
        [PropertyClassification(11, "Open Filters As", new string[] { "View", "Header" })]
        [PropertyHiddenByValue("HideSilverpartHeader", true, true)]
        [PropertyHiddenByValue("ShowRTEButton", OptionShowMode.None, true)]
        public ShowFiltersMode ShowFiltersMode { get => showFiltersMode; 
            set
            {
                showFiltersMode = value;
                OnPropertyChanged("ShowFiltersMode");
            }
        }

        // Replacing ShowFilterButton, exposing too much design suface: hiding/showing actions/button
        [PropertyHiddenByValue("HideSilverpartHeader", true, true)]
        [PropertyClassification(12, "Show Search", new string[] { "View", "Header", "Search" })]
        public bool ShowSearch { get => showSearch; 
            // Also notifies IsFilterButtonVisible. Read can set this value from the legacy
            // ShowFilterButton key as well as from "_showSearch".
            set
            {
                if (showSearch == value)
                    return;

                showSearch = value;
                OnPropertyChanged("ShowSearch");
                OnPropertyChanged("IsFilterButtonVisible");
            }
        }

        [WritableValue]
        [PropertyClassification(13, "Keep Search Open", new string[] { "View", "Header", "Search" })]
        [PropertyHiddenByValue("HideSilverpartHeader", true, true)]
        [PropertyHiddenByValue("ShowSearch", true)]
        public bool KeepSearchOpen {
            get { return keepSearchOpen; }
            set
            {
                keepSearchOpen = value;
                OnPropertyChanged("KeepSearchOpen");
            }
        }

        // Action filtering has two independent switches, by category and by name, each paired with
        // its own string array list below.
        [PropertyClassification(1, "By Categories", new string[] { "Behavior", "Actions", "Filter Actions" })]
        [WritableValue]
        public bool FilterActions
        {
            get { return filterActions; }
            set
            {
                filterActions = value;
                OnPropertyChanged("FilterActions");
            }
        }

        [PropertyHiddenByValue("FilterActions", true)]
        [WritableValue]
        [PropertyClassification(2, "Categories to Show", new string[] { "Behavior", "Actions", "Filter Actions" })]
        public string[] ActionCategoriesToShow
        {
            get { return actionCategoriesToShow; }
            set
            {
                actionCategoriesToShow = value;
                OnPropertyChanged("ActionCategoriesToShow");
            }
        }

        [PropertyClassification(3, "By Names", new string[] { "Behavior", "Actions", "Filter Actions" })]
        [WritableValue]
        public bool FilterActionsByName
        {
            get { return filterActionsByName; }
            set
            {
                filterActionsByName = value;
                OnPropertyChanged("FilterActionsByName");
            }
        }

        [PropertyClassification(4, "Names to Show", new string[] { "Behavior", "Actions", "Filter Actions" })]
        [PropertyHiddenByValue("FilterActionsByName", true)]
        [WritableValue]
        public string[] ActionNamesToShow
        {
            get { return actionNamesToShow; }
            set
            {
                actionNamesToShow = value;
                OnPropertyChanged("ActionNamesToShow");
            }
        }

        // Three-state: null defers to the designer setting. The notice is raised only when the
        // value changes.
        [PropertyHiddenByValue("IsGridViewEnabled", true)]
        [PropertyClassification(0, "Can Add Columns", new string[] { "View", "Grid" })]
        [WritableValue]
        [SilverPartPropertyEditor(DEFAULT_STRING, TRUE_STRING, FALSE_STRING)]
        public bool? CanAddColumns { get => canAddColumns;
            set
            {
                if(canAddColumns != value)
                {
                    canAddColumns = value;
                    OnPropertyChanged("CanAddColumns");
                    return;
                }
            }
        }

        [PropertyHiddenByValue("IsGridViewEnabled", true)]
        [WritableValue]
        [PropertyClassification(1, "Show Group Actions Button", new string[] { "View", "Grid" })]
        public bool ShowGroupActionsButton {
            get => showGroupActionsButton;
            set { 
                if (showGroupActionsButton == value)
                    return;

                showGroupActionsButton = value;
                OnPropertyChanged("ShowGroupActionsButton");
                OnPropertyChanged("IsGroupActionsButtonVisible");
            }
        }

        [PropertyHiddenByValue("IsGridViewEnabled", true)]
        [PropertyClassification(2, "Always Show Action On Row", new string[] { "View", "Grid" })]
        public bool GridModeShowLinkOnHover
        {
            get { return gridModeShowLinkOnHover; }
            set { 
                gridModeShowLinkOnHover = value;
                OnPropertyChanged("GridModeShowLinkOnHover");
            }
        }

        [PropertyClassification(3, "Allow Settings Persistence", new string[] { "View", "Grid" })]
        [PropertyHiddenByValue("IsGridViewEnabled", true)]
        public SettingsSaveMode SaveGridSettingsMode
        {
            get => saveGridSettingsMode;
            set
            {
                saveGridSettingsMode = value;
                OnPropertyChanged("SaveGridSettingsMode");
            }
        }

        [PropertyHiddenByValue("SaveGridSettingsMode", SettingsSaveMode.No, true)]
        [PropertyClassification(4, "Remember Grid Row", new string[] { "View", "Grid" })]
        [PropertyHiddenByValue("IsGridViewEnabled", true)]
        public bool SaveGridSelectedRow { get => saveGridSelectedRow;
            set
            {
                saveGridSelectedRow = value;
                OnPropertyChanged("SaveGridSelectedRow");
            }
        }

        // Plain auto-style property with no change notice. It starts as "SelectionBus".
        [PropertyHiddenByValue("IsGridViewEnabled", true)]
        [PropertyClassification(6, "Notification Group", new string[] { "View", "Grid" }), WritableValue]
        public string BusName { get => busName; set => busName = value; }

        // VIEW - GRID


        [WritableValue]
        [PropertyHiddenByValue("IsGridViewEnabled", true)]
        [PropertyClassification(1, "Use Paging", new string[] { "Behavior", "Grid", "Paging" }), SilverPartPropertyEditor(DEFAULT_STRING, TRUE_STRING, FALSE_STRING)]
        public bool? UsePaging { get => usePaging;
            set
            {
                if(usePaging != value)
                {
                    usePaging = value;
                    OnPropertyChanged("UsePaging");
                    return;
                }
            }
        }

        // A stored value below 1 reads as 500. For example, a new part with rowsPerPage 0 reports
        // 500 rows per page.
        [PropertyHiddenByValue("IsGridViewEnabled", true)]
        [PropertyHiddenByValue("UsePaging", true)]
        [WritableValue]
        [PropertyClassification(2, "Rows Per Page", new string[] { "Behavior", "Grid", "Paging" })]
        public int RowsPerPage { get => rowsPerPage < 1 ? 500 : rowsPerPage; 
            set
            {
                if (rowsPerPage == value)
                    return;

                rowsPerPage = value;
                OnPropertyChanged("RowsPerPage");
            }
        }

        // VIEW - GRID - FILTERING

        [PropertyHiddenByValue("IsGridViewEnabled", true)]
        [PropertyClassification(1, "Enabled", new string[] { "Behavior", "Grid", "Column Filtering" })]
        [WritableValue]
        public bool AllowFiltering {
            get {
                return allowFiltering;
            }
            set
            {
                if (allowFiltering == value)
                    return;

                allowFiltering = value;
                OnPropertyChanged("AllowFiltering");
            }
        }



        // VIEW - GRID - GROUPING

        [PropertyClassification(1, "Enabled", new string[] { "Behavior", "Grid", "Grouping" })]
        [PropertyHiddenByValue("IsGridViewEnabled", true)]
        [WritableValue]
        public bool AllowGrouping {
            get => allowGrouping;
            set
            {
                if (allowGrouping == value)
                    return;

                allowGrouping = value;
                OnPropertyChanged("AllowGrouping");
            }
        }

        [WritableValue]
        [PropertyClassification(1, "Show Only Value", new string[] { "Behavior", "Grid", "Grouping" })]
        [PropertyHiddenByValue("IsGridViewEnabled", true)]
        public bool ShowOnlyGroupValue { get => showOnlyGroupValue; 
            set
            {
                if (showOnlyGroupValue == value)
                    return;

                showOnlyGroupValue = value;
                OnPropertyChanged("ShowOnlyGroupValue");
            }
        }

        [PropertyHiddenByValue("IsGridViewEnabled", true)]
        [PropertyClassification(2, "Collapse On Load", new string[] { "Behavior", "Grid", "Grouping" })]
        [PropertyHiddenByValue("AllowGrouping", false, true)]
        [WritableValue]
        public bool CollapseGroupsOnLoading {
            get { return collapseGroupsOnLoading; }
            set {
                collapseGroupsOnLoading = value;
                OnPropertyChanged("CollapseGroupsOnLoading");
            }
        }

        // Also notifies ToggleSelectionToolTipText, which depends on whether group actions are
        // allowed.
        [PropertyHidden]
        public bool AllowGroupActions { get => allowGroupActions;
            set
            {

                allowGroupActions = value;
                OnPropertyChanged("AllowGroupActions");
                OnPropertyChanged("ToggleSelectionToolTipText");
            }
        }

        [WritableValue]
        [PropertyClassification(4, "Show Group Collapse/Expand As", new string[] { "Behavior", "Grid", "Grouping" })]
        [PropertyHiddenByValue("AllowGrouping", false, true)]
        [PropertyHiddenByValue("IsGridViewEnabled", true)]
        public OptionShowMode ShowGroupExpanderMode {
            get => showGroupExpanderMode;
            set {
                if (showGroupExpanderMode == value)
                    return;

                showGroupExpanderMode = value;
                OnPropertyChanged("ShowGroupExpanderMode");
                OnPropertyChanged("IsGroupExpanderButtonVisible");
            }
        }

        // VIEW - PREVIEW

        [PropertyClassification(1, "Display Mode", new string[] { "View", "Preview" })]
        [WritableValue]
        public PreviewDisplayMode PreviewDisplayMode { get => previewDisplayMode; 
            set
            {
                if (previewDisplayMode == value)
                    return;

                previewDisplayMode = value;
                OnPropertyChanged("PreviewDisplayMode");
                OnPropertyChanged("HasPreview");
                OnPropertyChanged("CanSetPreviewWidth");
            }
        }

        // True for every display mode except RightSide and None.
        [PropertyHidden]
        public bool HasPreview { get
            {
                return previewDisplayMode != PreviewDisplayMode.RightSide && previewDisplayMode!=PreviewDisplayMode.None;
            }
        }

        // True only for the Tooltip and RightSide modes. PreviewDisplayMode notifies this flag
        // whenever the mode changes.
        [PropertyHidden]
        public bool CanSetPreviewWidth { get
            {
                return previewDisplayMode == PreviewDisplayMode.Tooltip || previewDisplayMode == PreviewDisplayMode.RightSide;
            }
        }
        [PropertyClassification(2, "Width", new string[] { "View", "Preview" })]
        [WritableValue]
        [PropertyHiddenByValue("CanSetPreviewWidth", true)]
        public double PreviewWidth
        {
            get => previewWidth;
            set
            {
                if (previewWidth == value)
                    return;
                previewWidth = value;
                OnPropertyChanged("PreviewWidth");
            }
        }

        [PropertyHiddenByValue("HasPreview", true)]
        [WritableValue]
        [PropertyClassification(3, "Height", new string[] { "View", "Preview" })]
        public double PreviewHeight { get => previewHeight;
            set
            {
                if (previewHeight == value)
                    return;

                previewHeight = value;
                OnPropertyChanged("PreviewHeight");
            }
        }

        // Action panel height, defaulting to 100. Like the previews, it is written as a
        // WritableValue.
        [WritableValue]
        [PropertyHiddenByValue("PreviewDisplayMode", PreviewDisplayMode.RightSide)]
        [PropertyHiddenByValue("PreviewShowActions", true)]
        [PropertyClassification(3, "Height", new string[] { "View", "Preview" })]
        public double ActionHeight
        {
            get => actionHeight;
            set
            {
                if (actionHeight == value)
                    return;

                actionHeight = value;
                OnPropertyChanged("ActionHeight");
            }
        }

        [PropertyClassification(4, "Show Actions", new string[] { "View", "Preview" })]
        [WritableValue]
        public bool PreviewShowActions { get => previewShowActions;
            set
            {
                if (previewShowActions == value)
                    return;

                previewShowActions = value;
                OnPropertyChanged("PreviewShowActions");
            }
        }

        // A stored value below 1 reads as 1. The setter stores any value and raises no change
        // notice.
        [PropertyClassification(1, "Columns", new string[] { "View", "Rich Text List" })]
        [WritableValue]
        [PropertyHiddenByValue("IsBlurbViewEnabled", false, true)]
        public int DisplayColumns { get => displayColumns < 1 ? 1 : displayColumns; 
            set
            {
                displayColumns = value;
            }
        }

        // Also notifies DisplayMinActions and ActionBarHeight, whose values depend on whether the
        // bar is shown.
        [PropertyHiddenByValue("IsBlurbViewEnabled", false, true)]
        [PropertyClassification(2, "Show Action Bar", new string[] { "View", "Rich Text List" })]
        [WritableValue]
        public bool ShowActionBar { get => showActionBar; 
            set
            {
                showActionBar = value;
                OnPropertyChanged("ShowActionBar");
                OnPropertyChanged("DisplayMinActions");
                OnPropertyChanged("ActionBarHeight");
            }
        }

        [WritableValue]
        [PropertyClassification(3, "Minimum Number of Primary Actions", new string[] { "View", "Rich Text List" })]
        [PropertyHiddenByValue("IsBlurbViewEnabled", false, true)]
        [PropertyHiddenByValue("ShowActionBar", false, true)]
        public int MinPrimaryActions
        {
            get => minPrimaryActions;
            set
            {
                minPrimaryActions = value;
                OnPropertyChanged("MinPrimaryActions");
            }
        }

        [PropertyClassification(4, "Minimum Number of Secondary Actions", new string[] { "View", "Rich Text List" })]
        [WritableValue]
        [PropertyHiddenByValue("IsBlurbViewEnabled", false, true)]
        [PropertyHiddenByValue("ShowActionBar", false, true)]
        public int MinSecondaryActions {
            get => minSecondaryActions;
            set { minSecondaryActions = value; OnPropertyChanged("MinSecondaryActions"); }
        }

        // VIEW - MATRIX

        [PropertyClassification(1, "Column Size Mode", new string[] { "View", "Matrix" })]
        [WritableValue]
        [PropertyHiddenByValue("IsMatrixViewEnabled", true)]
        public MatrixCellSizeMode ColumnSizeMode {
            get => columnSizeMode;
            set {
                if (columnSizeMode == value)
                    return;
                columnSizeMode = value;
                OnPropertyChanged("ColumnSizeMode");
            }
        }

        // The matrix sizing pairs below work the same way: the size mode selects between a minimum
        // value and a fixed desired value, and each setter returns early on an equal value.
        [PropertyClassification(2, "Minimum Column Width", new string[] { "View", "Matrix" })]
        [WritableValue]
        [PropertyHiddenByValue("ColumnSizeMode", MatrixCellSizeMode.UseMinimum, false)]
        [PropertyHiddenByValue("IsMatrixViewEnabled", true)]
        public double MinimumColumnWidth {
            get => minimumColumnWidth;
            set {
                if (minimumColumnWidth == value)
                    return;
                minimumColumnWidth = value;
                OnPropertyChanged("MinimumColumnWidth");
            }
        }

        [WritableValue]
        [PropertyHiddenByValue("ColumnSizeMode", MatrixCellSizeMode.UseValue, false)]
        [PropertyClassification(3, "Column Width", new string[] { "View", "Matrix" })]
        [PropertyHiddenByValue("IsMatrixViewEnabled", false, true)]
        public double ColumnDesiredWidth {
            get => columnDesiredWidth; set
            {
                if (columnDesiredWidth == value)
                    return;
                columnDesiredWidth = value;
                OnPropertyChanged("ColumnDesiredWidth");
            }
        }

        [PropertyHiddenByValue("IsMatrixViewEnabled", false, true)]
        [PropertyClassification(4, "Row Size Mode", new string[] { "View", "Matrix" })]
        [WritableValue]
        public MatrixCellSizeMode RowSizeMode { get => rowSizeMode; 
            set
            {
                if (rowSizeMode == value)
                    return;
                rowSizeMode = value;
                OnPropertyChanged("RowSizeMode");
            }
        }

        [PropertyClassification(5, "Minimum Row Height", new string[] { "View", "Matrix" })]
        [PropertyHiddenByValue("IsMatrixViewEnabled", false, true)]
        [PropertyHiddenByValue("RowSizeMode", MatrixCellSizeMode.UseMinimum, false)]
        [WritableValue]
        public double MinimumRowHeight {
            get => minimumRowHeight; 
            set
            {
                if (minimumRowHeight == value)
                    return;
                minimumRowHeight = value;
                OnPropertyChanged("MinimumRowHeight");
            }
        }

        [PropertyHiddenByValue("RowSizeMode", MatrixCellSizeMode.UseValue, false)]
        [PropertyHiddenByValue("IsMatrixViewEnabled", false, true)]
        [WritableValue]
        [PropertyClassification(6, "Row Height", new string[] { "View", "Matrix" })]
        public double RowDesiredHeight { get => rowDesiredHeight; 
            set
            {
                if (rowDesiredHeight == value)
                    return;
                rowDesiredHeight = value;
                OnPropertyChanged("RowDesiredHeight");
            }
        }

        [PropertyHiddenByValue("IsMatrixViewEnabled", false, true)]
        [PropertyClassification(7, "Item Size Mode", new string[] { "View", "Matrix" })]
        [WritableValue]
        public MatrixCellSizeMode ItemSizeMode { get => itemSizeMode; 
            set
            {
                if (itemSizeMode == value)
                    return;

                itemSizeMode = value;
                OnPropertyChanged("ItemSizeMode");
            }
        }

        [PropertyClassification(8, "Item Width", new string[] { "View", "Matrix" }), WritableValue]
        [PropertyHiddenByValue("IsMatrixViewEnabled", false, true)]
        [PropertyHiddenByValue("ItemSizeMode", MatrixCellSizeMode.UseValue, false)]
        public double ItemWidth {
            get => itemWidth; 
            set
            {
                if (itemWidth == value)
                    return;

                itemWidth = value;
                OnPropertyChanged("ItemWidth");
            }
        }

        [WritableValue]
        [PropertyHiddenByValue("IsMatrixViewEnabled", false, true)]
        [PropertyHiddenByValue("ItemSizeMode", MatrixCellSizeMode.UseValue, false)]
        [PropertyClassification(9, "Item Height", new string[] { "View", "Matrix" })]
        public double ItemHeight {
            get => itemHeight; 
            set
            {
                if (itemHeight == value)
                    return;

                itemHeight = value;
                OnPropertyChanged("ItemHeight");
            }
        }

        // Not saved as a WritableValue. It is persisted through Save under
        // "_itemsAcrossIntersection".
        [PropertyHiddenByValue("IsMatrixViewEnabled", false, true)]
        [PropertyClassification(9, "Items Across Intersection", new string[] { "View", "Matrix" })]
        public int ItemsAcrossIntersection
        {
            // Reads as at least 1. For example, a stored 0 reads as 1.
            get => Math.Max(1, itemsAcrossIntersection);
            set
            {
                if (itemsAcrossIntersection == value)
                    return;
                
                // Negative input is stored as 1. Zero is stored as given, and the getter then
                // reports it as 1.
                if (value < 0)
                    value = 1;

                itemsAcrossIntersection = value;
                OnPropertyChanged("ItemAcrossIntersection");
            }
        }

        [PropertyHiddenByValue("IsMatrixViewEnabled", false, true)]
        [PropertyClassification(10, "Limit Rows And Columns", new string[] { "View", "Matrix" })]
        [WritableValue]
        [SilverPartPropertyEditor(DEFAULT_STRING, TRUE_STRING, FALSE_STRING)]
        public bool? LimitMatrixRowsAndColumns
        {
            get => limitMatrixRowsAndColumns;
            set
            {
                if (limitMatrixRowsAndColumns != value)
                {
                    limitMatrixRowsAndColumns = value;
                    OnPropertyChanged("LimitMatrixRowsAndColumns");
                }
            }
        }

        // Both limits default to 100 and notify listeners only on a change.
        [PropertyClassification(11, "Maximum Rows", new string[] { "View", "Matrix" })]
        [PropertyHiddenByValue("LimitMatrixRowsAndColumns", true)]
        [WritableValue]
        [PropertyHiddenByValue("IsMatrixViewEnabled", false, true)]
        public int MatrixMaxRows
        {
            get => matrixMaxRows;
            set
            {
                if (matrixMaxRows != value)
                {
                    matrixMaxRows = value;
                    OnPropertyChanged("MatrixMaxRows");
                }
            }
        }

        [PropertyHiddenByValue("LimitMatrixRowsAndColumns", true)]
        [PropertyClassification(12, "Maximum Columns", new string[] { "View", "Matrix" })]
        [PropertyHiddenByValue("IsMatrixViewEnabled", false, true)]
        [WritableValue]
        public int MatrixMaxColumns
        {
            get => matrixMaxColumns;
            set
            {
                if (matrixMaxColumns != value)
                {
                    matrixMaxColumns = value;
                    OnPropertyChanged("MatrixMaxColumns");
                }
            }
        }

        // VIEW - CHART

        [PropertyClassification(1, "Show Add/Remove Chart As", new string[] { "View", "Chart" })]
        [WritableValue]
        [PropertyHiddenByValue("IsChartViewEnabled", false, true)]
        public OptionShowMode ShowChartButtonsMode { get => showChartButtonsMode; 
            // Also notifies AreChartButtonsVisible and the add and remove chart button flags,
            // which all depend on this option.
            set
            {
                if (showChartButtonsMode == value)
                    return;

                showChartButtonsMode = value;
                OnPropertyChanged("ShowChartButtonsMode");
                OnPropertyChanged("AreChartButtonsVisible");
                OnPropertyChanged("IsAddChartButtonVisible");
                OnPropertyChanged("IsRemoveChartButtonVisible");
            }
        }

        // VIEW - TEXT
        [PropertyHiddenByValue("IsTextViewEnabled", true)]
        [PropertyClassification(1, "Always Show Action On Row", new string[] { "View", "List" })]
        public bool TextModeShowLinkOnHover { get => textModeShowLinkOnHover; 
            set
            {
                textModeShowLinkOnHover = value;
                OnPropertyChanged("TextModeShowLinkOnHover");
            }
        }

        // VIEW - CELLS

        [WritableValue]
        [PropertyHiddenByValue("IsCellsViewEnabled", false, true)]
        [PropertyHiddenByValue("AllowGrouping", false, true)]
        [PropertyClassification(1, "Allow Group Collapsing", new string[] { "View", "Layout View" })]
        public bool AllowCellsGroupCollapse
        {
            get => allowCellsGroupCollapse;
            set
            {
                allowCellsGroupCollapse = value;
                OnPropertyChanged("AllowCellsGroupCollapse");
            }
        }

        [PropertyHiddenByValue("IsCellsViewEnabled", false, true)]
        [WritableValue]
        [PropertyClassification(2, "Show Action Bar", new string[] { "View", "Layout View" })]
        public bool ShowCellsActionBar
        {
            get => showCellsActionBar;
            set
            {
                showCellsActionBar = value;
                OnPropertyChanged("ShowCellsActionBar");
                OnPropertyChanged("DisplayCellsMinActions");
            }
        }

        [PropertyHiddenByValue("IsCellsViewEnabled", false, true)]
        [PropertyHiddenByValue("ShowCellsActionBar", false, true)]
        [WritableValue]
        [PropertyClassification(3, "Minimum Number of Primary Actions", new string[] { "View", "Layout View" })]
        public int CellsMinPrimaryActions
        {
            get => cellsMinPrimaryActions;
            set
            {
                cellsMinPrimaryActions = value;
                OnPropertyChanged("CellsMinPrimaryActions");
            }
        }

        [PropertyClassification(4, "Minimum Number of Secondary Actions", new string[] { "View", "Layout View" })]
        [WritableValue]
        [PropertyHiddenByValue("ShowCellsActionBar", false, true)]
        [PropertyHiddenByValue("IsCellsViewEnabled", false, true)]
        public int CellsMinSecondaryActions
        {
            get => cellsMinSecondaryActions;
            set
            {
                cellsMinSecondaryActions = value;
                OnPropertyChanged("CellsMinSecondaryActions");
            }
        }

        // The refresh interval below is only meaningful when this is on. Both are written as
        // WritableValues.
        [PropertyClassification(1, "Auto Refresh", new string[] { "Behavior", "Refresh" })]
        [WritableValue]
        public bool AutoRefresh
        {
            get => autoRefresh;
            set {
                this.autoRefresh = value;
                OnPropertyChanged("AutoRefresh");
            }
        }

        [PropertyClassification(2, "Refresh Time", new string[] { "Behavior", "Refresh" })]
        [WritableValue]
        [PropertyHiddenByValue("AutoRefresh", false, true)]
        public TimeSpan AutoRefreshInterval
        {
            get => autoRefreshInterval;
            set
            {
                autoRefreshInterval = value;
                OnPropertyChanged("AutoRefreshInterval");
            }
        }

        /// <summary>
        /// Monitor for any folder updates for the refresh
        /// </summary>
        [PropertyClassification(3, "On Any Folder Change", new string[] { "Behavior", "Refresh" })]
        [WritableValue]
        public bool RefreshOnAnyFolderChange
        {
            // Each of the four change triggers also notifies ConfigureMinRefreshInterval, because
            // that flag is derived from all four.
            get { return refreshOnAnyFolderChange; }
            set {
                if (refreshOnAnyFolderChange != value)
                {
                    refreshOnAnyFolderChange = value;
                    OnPropertyChanged("RefreshOnAnyFolderChange");
                    OnPropertyChanged("ConfigureMinRefreshInterval");
                }
            }
        }

        /// <summary>
        /// Monitor for any changes to the contained entity
        /// </summary>
        [PropertyClassification(4, "On Contained Entity Change", new string[] { "Behavior", "Refresh" })]
        [WritableValue]
        public bool RefreshOnContainedEntityChange
        {
            get { return refreshOnContainedEntityChange; }
            set
            {
                if (refreshOnContainedEntityChange != value)
                {
                    refreshOnContainedEntityChange = value;
                    OnPropertyChanged("RefreshOnContainedEntityChange");
                    OnPropertyChanged("ConfigureMinRefreshInterval");
                }
            }
        }

        /// <summary>
        /// Current folder for any changes (Contained Item count as well as the mounted entity itself
        /// </summary>
        [PropertyClassification(5, "On Current Folder Change", new string[] { "Behavior", "Refresh" })]
        [WritableValue]
        public bool RefreshOnCurrentFolderChange
        {
            get { return refreshOnCurrentFolderChange; }
            set
            {
                if (refreshOnCurrentFolderChange != value)
                {
                    refreshOnCurrentFolderChange = value;
                    OnPropertyChanged("RefreshOnCurrentFolderChange");
                    OnPropertyChanged("ConfigureMinRefreshInterval");
                }
            }
        }

        /// <summary>
        /// Monitor function generating tree change events. In summary a tree change is: A new folder has been created, a folder has been removed or a folder has been renamed
        /// </summary>
        [WritableValue]
        [PropertyClassification(6, "On Tree Change", new string[] { "Behavior", "Refresh" })]
        public bool RefreshOnTreeChange
        {
            get { return refreshOnTreeChange; }
            set
            {
                if (refreshOnTreeChange != value)
                {
                    refreshOnTreeChange = value;
                    OnPropertyChanged("RefreshOnTreeChange");
                    OnPropertyChanged("ConfigureMinRefreshInterval");
                }
            }
        }

        [PropertyHidden]
        public bool ConfigureMinRefreshInterval
        {
            get
            {
                // True when at least one of the four change triggers is on.
                return RefreshOnAnyFolderChange || RefreshOnContainedEntityChange || RefreshOnCurrentFolderChange || RefreshOnTreeChange;
            }
        }

        /// <summary>
        /// Monitoring time period. Meaning no event notifications will be sent for this period of time
        /// </summary>
        [PropertyHiddenByValue("ConfigureMinRefreshInterval", true, false)]
        [PropertyClassification(7, "Minimum Refresh Interval", new string[] { "Behavior", "Refresh" })]
        public TimeSpan IntervalBetweenEvents
        {
            // Defaults to 5 seconds. It is persisted through Save under "_intervalBetweenEvents".
            get { return intervalBetweenEvents; }
            set
            {
                intervalBetweenEvents = value;
                OnPropertyChanged("IntervalBetweenEvents");
            }
        }

        /// <summary>
        /// Schedules a report refresh if any reports are changed in the mounted container
        /// </summary>
        [PropertyClassification(8, "Report Update For Folder", new string[] { "Behavior", "Refresh" })]
        public bool RefreshReportByFolder
        {
            // Defaults to true. It is persisted through Save under "_refreshReportByFolder".
            get { return refreshReportByFolder; }
            set
            {
                if (refreshReportByFolder != value)
                {
                    refreshReportByFolder = value;
                    OnPropertyChanged("RefreshReportByFolder");
                }
            }
        }

        [WritableValue]
        [PropertyClassification(9, "Report Key Update For Folder", new string[] { "Behavior", "Refresh" })]
        public bool RefreshReportByFolderAndKey
        {
            get { return refreshReportByFolderAndKey; }
            set
            {
                // Also notifies EditReportKeys, which is derived from this flag and
                // RefreshReportByKey.
                if (refreshReportByFolderAndKey != value)
                {
                    refreshReportByFolderAndKey = value;
                    OnPropertyChanged("RefreshReportByFolderAndKey");
                    OnPropertyChanged("EditReportKeys");
                }
            }
        }

        [WritableValue]
        [PropertyClassification(10, "Report Key Update", new string[] { "Behavior", "Refresh" })]
        public bool RefreshReportByKey
        {
            get { return refreshReportByKey; }
            set
            {
                if (refreshReportByKey != value)
                {
                    refreshReportByKey = value;
                    OnPropertyChanged("RefreshReportByKey");
                    OnPropertyChanged("EditReportKeys");
                }
            }
        }

        [PropertyHidden]
        public bool EditReportKeys
        {
            // True when either key-based refresh option is on.
            get { return RefreshReportByFolderAndKey || RefreshReportByKey; }
        }

        [PropertyClassification(11, "Report Keys", new string[] { "Behavior", "Refresh" })]
        [WritableValue]
        [PropertyHiddenByValue("EditReportKeys", true)]
        public string[] RefreshReportKeys
        {
            get { return refreshReportKeys; }
            set
            {
                refreshReportKeys = value;
                OnPropertyChanged("RefreshReportKeys");
            }
        }


        // BEHAVIOR

        // BEHAVIOR  - GRID

        [PropertyClassification(1, "Navigate Action", new string[] { "Behavior" })]
        public NavigateBehavior GridModeNavigateBehavior
        {
            get { return gridModeNavigateBehavior; }
            set
            {
                // Not a WritableValue. It is persisted through Save under
                // "_gridModeNavigateBehavior".
                gridModeNavigateBehavior = value;
                OnPropertyChanged("GridModeNavigateBehavior");
            }
        }


        // BEHAVIOR  - SETTINGS

        [WritableValue]
        [SilverPartPropertyEditor(DEFAULT_STRING, TRUE_STRING, FALSE_STRING)]
        [PropertyClassification(2, "Show Change Confirmation", new string[] { "Behavior", "Settings" })]
        public bool? ShowConfirmationDialog { get => showConfirmationDialog;
            set
            {
                showConfirmationDialog = value;
                OnPropertyChanged("ShowConfirmationDialog");
            }
        }

        [PropertyClassification(3, "Get Parameters From Page", new string[] { "Behavior", "Settings" })]
        [WritableValue]
        public bool GetParametersFromPage {
            get => getParametersFromPage;
            set {
                if (getParametersFromPage == value)
                    return;

                getParametersFromPage = value;
                OnPropertyChanged("GetParametersFromPage");
            }
        }

        [WritableValue]
        [PropertyClassification(4, "Show loading indicator", new string[] { "Behavior", "Settings" })]
        public bool ShowBusyIndicator { get => showBusyIndicator;            
            set
            {
                showBusyIndicator = value;
                OnPropertyChanged("ShowBusyIndicator");
            }
        }

        [PropertyClassification(5, "No Data Message", new string[] { "Behavior", "Settings" })]
        [WritableValue]
        public string NoDataMessage {
            get => noDataMessage; set
            {
                noDataMessage = value;
                OnPropertyChanged("NoDataMessage");
            }
        }

        [PropertyClassification(5, "Loading indicator text", new string[] { "Behavior", "Settings" })]
        [PropertyHiddenByValue("ShowBusyIndicator", false, true)]
        [WritableValue]
        public string BusyIndicatorText {
            get { return busyIndicatorText; }
            set { busyIndicatorText = value; OnPropertyChanged("BusyIndicatorText"); }
        }

        #region IPrintExport Members

        // Builds the element that prints or exports this part. It reads the report context id and
        // selected view recorded at runtime under this component's id, resolves the report to use,
        // then picks the element kind from the enabled views and the selected view.
        public ExportElement Export(PrintExportContext context)
        {
            string reportContextId = string.Empty;
            string selectedView = string.Empty;

            // Without runtime data, both values stay empty strings. No runtime view then matches,
            // so the kind is decided by the enabled views alone.
            if (context != null && context.RuntimeData != null)
            {
                string key = this.ComponentId.ToString();
                if (context.RuntimeData.ContainsKey(key))
                {
                    // A null entry for the key is treated as an empty pair list. An OutputValue
                    // that is not a string gives null through the "as" cast.
                    var reportContextIdDp = (context.RuntimeData[key] ?? new DataPair[0]).FirstOrDefault(dp=>dp.Name== "ReportContextId");
                    if (reportContextIdDp != null)
                        reportContextId = reportContextIdDp.OutputValue as string;

                    var selectedViewDp = (context.RuntimeData[key] ?? new DataPair[0]).FirstOrDefault(dp => dp.Name == "SelectedView");
                    if (selectedViewDp != null)
                        selectedView = selectedViewDp.OutputValue as string;
                }
            }

            // Uses the configured report. If that is blank and ShowDefaultReportList is on, it
            // uses the folder's lowest-ordered default report.
            var selected = DefaultReportID;

            if (string.IsNullOrWhiteSpace(selected) && ShowDefaultReportList)
            {
                selected = GetDefaultFolderReportId(context.FolderId);
            }

            ExportElement element = null;

            // These are exact equality tests, so they apply only when Blurb or Text is the only
            // enabled view. For example, Blurb|Text matches neither.
            if (ReportViews == Views.Blurb)
            {
                element = new ExportReportView() { FolderId = context.FolderId, ReportId = selected, ReportContextId = reportContextId, OutputType = ExportReportViewType.Blurb };
            }
            else
            if (ReportViews == Views.Text)
            {
                element = new ExportReportView() { FolderId = context.FolderId, ReportId = selected, ReportContextId = reportContextId, OutputType = ExportReportViewType.Text };
            }
            else
            {
                // The runtime selected view is matched against the print tokens. A value
                // containing "|CHART|" is treated as a chart.
                if (selectedView == PRINT_VIEW_MATRIX)
                {
                    element = new ExportMatrixView() { FolderId = context.FolderId, ReportId = selected, ReportContextId = reportContextId };
                }
                else
                if (selectedView != null && selectedView.Contains("|CHART|"))
                {
                    // The chart key is the text after the marker. For example, "view|CHART|Sales"
                    // gives "Sales". The size comes from the requested width and height in pixels.
                    string chartKey = selectedView.Substring(selectedView.IndexOf("|CHART|") + "|CHART|".Length);
                    element = new ExportChart()
                    {
                        ReportId = selected,
                        FolderId = context.FolderId,
                        ReportContextId = reportContextId,
                        ChartKey = chartKey,
                        Chart = null,
                        Width = new ExportDimension(ExportDimensionType.Pixels, RequestedWidth)
                        ,
                        Height = new ExportDimension(ExportDimensionType.Pixels, RequestedHeight)
                    };
                }
                else
                if (selectedView == PRINT_VIEW_CELLS)
                {
                    element = new ExportReportView() { OutputType = ExportReportViewType.Cells, FolderId = context.FolderId, ReportId = selected, ReportContextId = reportContextId };
                }
                else if (selectedView == PRINT_VIEW_CALENDAR)
                {
                    element = new ExportReportView() { OutputType = ExportReportViewType.Calendar, FolderId = context.FolderId, ReportId = selected, ReportContextId = reportContextId };
                }

                // When Data is off and Matrix is on, this replaces whatever was chosen above with
                // a matrix export, including a chart, cells or calendar choice.
                if (!((ReportViews & Views.Data) == Views.Data))
                    if ((ReportViews & Views.Matrix) == Views.Matrix)
                {
                    element = new ExportMatrixView() { FolderId = context.FolderId, ReportId = selected, ReportContextId = reportContextId };
                }

                // Anything not matched above is exported as a grid.
                if (element == null)
                element = new ExportReportView() { OutputType = ExportReportViewType.Grid, FolderId = context.FolderId, ReportId = selected, ReportContextId = reportContextId };

            }

            return element;
        }

        #endregion

        #region IElementLinkProvider Members

        // Reports up to two references, the default report as "Report" and the default folder as
        // "Folder", skipping blank ids.
        public ElementUsageData[] GetElementUsages()
        {
            var usages = new List<ElementUsageData>();
            if (!string.IsNullOrWhiteSpace(DefaultReportID))
                usages.Add(new ElementUsageData() { ToEntityId = DefaultReportID, Role = "Report" });

            if (!string.IsNullOrWhiteSpace(DefaultFolderID))
                usages.Add(new ElementUsageData() { ToEntityId = DefaultFolderID, Role = "Folder" });

            return usages.ToArray();
        }
        #endregion

        #region Pirvate fields


        // Holds the legacy ViewMode value from Read as an int. It stays null when the stream has
        // no such key.
        private int? oldViewMode;
        private Views reportViews = Views.Data| Views.Matrix| Views.Charts| Views.Tiles| Views.Blurb| Views.Text| Views.Cells| Views.Calendar;

        // A new part starts with the designer-settings default view and prints the current view.
        private string defaultView = DEFAULT_STRING;
        private string viewToPrint = CURRENT_VIEW;
        private DataDrillView dataDrillView = DataDrillView.Grid;
        private bool allowGrouping = true;
        private bool allowGroupActions = false;
        private bool refreshOnTreeChange = false;
        private bool refreshOnCurrentFolderChange = false;
        private bool refreshOnAnyFolderChange = false;
        private bool refreshOnContainedEntityChange = false;
        private TimeSpan intervalBetweenEvents = TimeSpan.FromSeconds(5);
        private bool refreshReportByFolder = true;
        private string defaultFolderID = null;
        private const PickReportSource DefaultPickSource = PickReportSource.CurrentFolder | PickReportSource.DefaultFolder | PickReportSource.RootFolder;
        // Protected, so derived parts can read and set it directly without the DefaultReportID
        // change notices.
        protected string defaultReportId = string.Empty;
        private bool showDefaultReportList = false;

        #endregion
    }
}
