/*
 * Holds the designer-editable settings of a report-viewing page part. These cover which folder and
 * report to open, which views are offered (Data, Tiles, Matrix, Charts, Calendar, Blurb, Text,
 * Cells), header buttons, action filtering, preview layout, paging, grouping, matrix sizing and
 * refresh triggers. Most setters store a backing field and raise change notifications, often also
 * for derived read-only flags such as IsGridViewEnabled, DisplayMinActions,
 * ConfigureMinRefreshInterval or EditReportKeys, which other properties name in
 * PropertyHiddenByValue attributes. The enabled views live in one Views flags value, which is also
 * exposed as an array of view names. Persistence runs through IWritable: Read converts several
 * older key layouts into the current fields, Save writes under explicit keys the fields whose
 * properties lack WritableValue, and BeforeWrite stamps the current format number first.
 */
using Decisions.Silverlight.UI.Controls;
using Decisions.Silverlight.UI.Controls.Matrix;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.ConfigurationStorage.Settings;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using Decisions.WelnotecInt;
using Welnotec.Components.Page.ReportViewer;
using Welnotec.Components.Page.ReportViewer.Settings;
using Welnotec.Controls.ReportDesigner;
using Decisions.Silverlight.UI.Controls.Data;

namespace Welnotec.Components.Page.ReportViewer
{
	/// <summary>
	/// Implements IBeforeWrite and IWritable explicitly, so BeforeWrite, Read and Save are
	/// reachable only through those interface types. Read and Save each call the SilverPart base
	/// version first and then handle this part's own keys.
	/// </summary>
	public class ReportViewerPart : SilverPart, IBeforeWrite, IWritable
	{
		#region Enums and Constants

		/// <summary>
		/// Format number that BeforeWrite stamps into version. ViewSwitchMode's setter compares
		/// version against 4 and refuses Tabs for anything lower.
		/// </summary>
		private const int ReportViewerVersion = 4;
		/// <summary>
		/// Three labels passed in this order to SilverPartPropertyEditor on the three-state bool?
		/// properties CanAddColumns and UsePaging.
		/// </summary>
		private const string DEFAULT_STRING = "Use Designer Settings";
		private const string TRUE_STRING = "Yes";
		private const string FALSE_STRING = "No";
		/// <summary>
		/// Category names used as the first element of the category path in the
		/// PropertyClassification attributes below.
		/// </summary>
		private const string BehaviorCategoryName = "Behavior";
		private const string ViewsCategoryName = "Control  Views";
		private const string ActionsCategoryName = "Control Actions";
		private const string HeaderCategoryName = "Control Header";
		private const string SettingsCategoryName = "Control Settings";

		/// <summary>
		/// Display names for the Views flags. Both directions of SelectedReportViews use these
		/// exact strings, so changing one changes which array entries its setter recognises and
		/// what its getter returns.
		/// </summary>
		private const string DataViewName = "Data";
		private const string ChartsViewName = "Charts";
		private const string MatrixViewName = "Matrix";
		private const string TilesViewName = "Tiles";
		private const string BlurbViewName = "Blurb";
		private const string TextViewName = "Text";
		private const string CalendarViewName = "Calendar";
		private const string CellsViewName = "Cells";

		
		/// <summary>
		/// All eight view flags combined. reportViews starts from this value, and Read leaves it
		/// there unless one of its view branches assigns something else.
		/// </summary>
		private const Views DefaultReportViews = Views.Blurb | Views.Charts | Views.Data | Views.Matrix | Views.Cells | Views.Tiles | Views.Text | Views.Calendar;
		private const PickReportSource DefaultPickSource = PickReportSource.CurrentFolder | PickReportSource.DefaultFolder | PickReportSource.RootFolder;

		/// <summary>
		/// Names for the three PickReportSource flags, converted to and from flags by
		/// SelectedPickReportSource.
		/// </summary>
		public const string CurrentFolderName = "Current";
		public const string DefaultFolderName = "Default";
		public const string RootFolderName = "Root";
		/// <summary>
		/// Value given to pickReportSource by Read when stored data has no _pickReportSource key:
		/// all three folder sources.
		/// </summary>
		private const PickReportSource DefaultPickReportSource = PickReportSource.CurrentFolder | PickReportSource.DefaultFolder | PickReportSource.RootFolder;

		#endregion
		#region Private Members

		/// <summary>
		/// Header button modes with no initializer, so each starts at the OptionShowMode value
		/// numbered zero until a setter assigns it.
		/// </summary>
		private OptionShowMode showRefreshButton;
		private OptionShowMode showExportButton;
		private OptionShowMode showFavoriteButton;
		private OptionShowMode showRteButton;
		private OptionShowMode showReportSaveButton;
		private OptionShowMode showGroupExpanderMode;
		private OptionShowMode showChartButtonsMode;
		private bool hideSilverpartHeader;
        private SettingsSaveMode saveSelectedReport;
        private bool showBusyIndicator;
		private bool keepSearchOpen;
		/// <summary>
		/// Set in Read: the ComponentId text when the stream holds a ComponentId key, otherwise the
		/// result of ToString().
		/// </summary>
		private string settingsIdPart;
		/// <summary>
		/// Three-state setting: null is a separate choice next to true and false, and the setter's
		/// == comparison treats all three as distinct.
		/// </summary>
		private bool? usePaging;
		/// <summary>
		/// Raw stored value. RowsPerPage reports 500 whenever this is below 1, including the unset
		/// 0.
		/// </summary>
		private int rowsPerPage;
		private bool? canAddColumns;
		private bool collapseGroupsOnLoading;
		private bool saveGridSelectedRow;
		/// <summary>
		/// Raw stored value. DisplayColumns reports 1 whenever this is below 1.
		/// </summary>
		private int displayColumns;
		/// <summary>
		/// Read fills this with the integer of the stored ReportViewMode, but only for data that
		/// has a ViewMode key and none of the newer view keys. Otherwise it stays null.
		/// </summary>
		private int? oldViewMode;

		/// <summary>
		/// Flags naming the folders offered for report selection. The field itself starts at zero,
		/// but Read always assigns it, either from storage or from DefaultPickReportSource.
		/// </summary>
		private PickReportSource pickReportSource;

        // Actions
        private bool filterActions;
        /// <summary>
        /// The two filter arrays may be null. No property here replaces null with an empty array,
        /// so readers must allow for it.
        /// </summary>
        private string[] actionCategoriesToShow;
        private bool filterActionsByName;
        private string[] actionNamesToShow;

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
		/// <summary>
		/// Starts at 0 on a newly created part, but Read sets it to 1 when stored data lacks
		/// _itemsAcrossIntersection.
		/// </summary>
		private int itemsAcrossIntersection;
		private bool autoRefresh;
		/// <summary>
		/// Zero-length by default. Nothing in this class enforces a minimum when AutoRefresh is on.
		/// </summary>
		private TimeSpan autoRefreshInterval;
		private bool refreshReportByFolderAndKey;
		private bool refreshReportByKey;
		private string[] refreshReportKeys;
		private string defaultReportName;

		#endregion

		#region Serialization

		/// <summary>
		/// Backing store for the format number that ViewSwitchMode checks. BeforeWrite overwrites
		/// it with ReportViewerVersion, so whatever number was loaded, data written afterwards
		/// carries 4.
		/// </summary>
		[PropertyHidden, WritableValue]
		public int Version {
			get { return version; }
			set { version = value; }
		}

		/// <summary>
		/// Runs before writing and sets version to 4. From then on, a part that was loaded with an
		/// older number accepts Tabs in ViewSwitchMode.
		/// </summary>
		void IBeforeWrite.BeforeWrite() {
			version = ReportViewerVersion;
		}

		/// <summary>
		/// Base values are applied first, then this part's own keys. A missing key either leaves
		/// the field initializer in place or sets an explicit fallback. Some fallbacks differ from
		/// the initializers: filtersSettingsMode becomes CurrentFolder here but starts as No on a
		/// new part, and itemsAcrossIntersection becomes 1 here but starts at 0.
		/// </summary>
		void IWritable.Read(ReadStream stream) {
			base.Read(stream);

			// The presence of the ComponentId key, not its value, decides which source the
			// settings id text comes from.
			if (stream.ContainsValue("ComponentId")) settingsIdPart = ComponentId.ToString();
			else settingsIdPart = ToString();

            // A missing key falls back to InlineStartOpen, the same value as the initializer.
            if (stream.ContainsValue("ShowFiltersMode"))
                this.showFiltersMode = stream.GetValue<ShowFiltersMode>("ShowFiltersMode");
            else
                this.showFiltersMode = ShowFiltersMode.InlineStartOpen;

            // A missing key gives CurrentFolder, not the No that a newly created part starts with.
            if (stream.ContainsValue("filtersSettingsMode"))
                this.filtersSettingsMode = stream.GetValue<SettingsSaveMode>("filtersSettingsMode");
            else
                this.filtersSettingsMode = SettingsSaveMode.CurrentFolder;

            // Views are taken from the first key found in this order: _ReportViews (flags),
            // ReportViews (a comma-separated name list), OutputOption alone, then ViewMode. Save
            // always writes _ReportViews, so the later branches run only for data that lacks it.
            if (stream.ContainsValue("_ReportViews")) {
                reportViews = stream.GetValue<Views>("_ReportViews");
            }
            else if (stream.ContainsValue("ReportViews")) {
		        // Grid is assumed when OutputOption is missing, which sends control to the
		        // name-list parsing below.
		        OutputMode om = OutputMode.Grid;

                if (stream.ContainsValue("OutputOption"))
			        om = stream.GetValue<OutputMode>("OutputOption");

		        // A Blurb or Text output option replaces the stored name list with that single
		        // view and ignores the list.
		        if (om == OutputMode.Blurb) {
			        reportViews = Views.Blurb;
		        }
		        else if (om == OutputMode.Text) {
			        reportViews = Views.Text;
		        }
		        else {
                    // Example: "Data, Charts," loses its spaces to become "Data,Charts,", splits
                    // into Data and Charts (the empty trailing entry is dropped), and yields
                    // Views.Data | Views.Charts. Names that Enum.IsDefined rejects, including
                    // those that differ only in case, are skipped and do not fail the read.
                    string s1 = stream.GetValue<string>("ReportViews").Replace(" ", string.Empty);
			        string[] cs = s1.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

			        // Starts from None, so only names in the list are enabled. A list with no
			        // valid names leaves no views at all.
			        Views nv = Views.None;

			        foreach (string v in cs) {
				        if (Enum.IsDefined(typeof(Views), v)) nv |= (Views)Enum.Parse(typeof(Views), v, false);
			        }

			        reportViews = nv;
		        }
            }
	        else if (stream.ContainsValue("OutputOption")) {
		        // With no name list, only Blurb or Text change reportViews. Any other output
		        // option keeps the initializer, which has all eight views.
		        OutputMode om = stream.GetValue<OutputMode>("OutputOption");
		        if (om == OutputMode.Blurb) reportViews = Views.Blurb;
		        else if (om == OutputMode.Text) reportViews = Views.Text;
	        }
	        else if (stream.ContainsValue("ViewMode")) {
				// Oldest layout: the view mode is kept as an integer and reportViews stays at its
				// initializer.
				oldViewMode = (int)stream.GetValue<ReportViewMode>("ViewMode");
	        }

	        // Legacy boolean. When SaveGridSettingsMode is also present, that explicit mode wins.
	        // Otherwise true maps to CurrentFolder and false maps to No. With neither key the
	        // field keeps its CurrentView initializer.
	        if (stream.ContainsValue("AllowSettingsPersitance")) {
		        bool val = stream.GetValue<bool>("AllowSettingsPersitance");
		        if (!stream.ContainsValue("SaveGridSettingsMode"))
			        saveGridSettingsMode = val ? SettingsSaveMode.CurrentFolder : SettingsSaveMode.No;
		        else
			        saveGridSettingsMode = stream.GetValue<SettingsSaveMode>("SaveGridSettingsMode");
	        }
	        else if (stream.ContainsValue("SaveGridSettingsMode")) {
		        saveGridSettingsMode = stream.GetValue<SettingsSaveMode>("SaveGridSettingsMode");
	        }

			// Optional keys. When absent, the fields keep their initializers: Portal, true and
			// true.
			if (stream.ContainsValue("_gridModeNavigateBehavior")) gridModeNavigateBehavior = stream.GetValue<NavigateBehavior>("_gridModeNavigateBehavior");
			if (stream.ContainsValue("_gridModeShowLinkOnHover")) gridModeShowLinkOnHover = stream.GetValue<bool>("_gridModeShowLinkOnHover");
			if (stream.ContainsValue("_textModeShowLinkOnHover")) textModeShowLinkOnHover = stream.GetValue<bool>("_textModeShowLinkOnHover");

            // The Grid fallback matches the initializer.
            if (stream.ContainsValue("_dataDrillView"))
                dataDrillView = stream.GetValue<DataDrillView>("_dataDrillView");
            else
                dataDrillView = DataDrillView.Grid;

			// When absent, the field keeps false.
			if (stream.ContainsValue("_saveGridSelectedRow")) saveGridSelectedRow = stream.GetValue<bool>("_saveGridSelectedRow");

            // Unlike the zero-valued field initializer, missing data means all three folder
            // sources.
            if (stream.ContainsValue("_pickReportSource"))
            {
                pickReportSource = stream.GetValue<PickReportSource>("_pickReportSource");
            }
            else
            {
                pickReportSource = DefaultPickReportSource;
            }

            // The older ShowFilterButton mode becomes a bool: any mode other than None turns
            // search on. The newer _showSearch key is read afterwards, so it wins when both are
            // present.
            if (stream.ContainsValue("ShowFilterButton")) showSearch = stream.GetValue<OptionShowMode>("ShowFilterButton") != OptionShowMode.None;
            if (stream.ContainsValue("_showSearch"))
            {
                showSearch = stream.GetValue<bool>("_showSearch");
            }
            
            // Optional. When missing, the minimum refresh interval stays at five seconds.
            if (stream.ContainsValue("_intervalBetweenEvents"))
            {
                intervalBetweenEvents = stream.GetValue<TimeSpan>("_intervalBetweenEvents");
            }

            // Optional. When missing, refreshReportByFolder stays true.
            if (stream.ContainsValue("_refreshReportByFolder"))
            {
                refreshReportByFolder = stream.GetValue<bool>("_refreshReportByFolder");
            }

            // The 1 fallback here is the same value the ItemsAcrossIntersection setter substitutes
            // for negative input.
            if (stream.ContainsValue("_itemsAcrossIntersection"))
            {
                itemsAcrossIntersection = stream.GetValue<int>("_itemsAcrossIntersection");
            }
            else
            { itemsAcrossIntersection = 1; }
        }

		/// <summary>
		/// Writes base values, then each field whose property has no WritableValue attribute, under
		/// the key Read looks for. Renaming any key here without a matching change in Read makes
		/// that value revert to its fallback on the next load.
		/// </summary>
		void IWritable.Save(WriteStream stream) {
			base.Save(stream);

			stream.Add("ShowFiltersMode", showFiltersMode);
            // Views are written as the flags value under _ReportViews, so data written here is
            // always read by Read's first view branch and never needs name parsing.
            stream.Add("_ReportViews", reportViews);
			stream.Add("SaveGridSettingsMode", saveGridSettingsMode);

			stream.Add("_gridModeNavigateBehavior", gridModeNavigateBehavior);
			stream.Add("_gridModeShowLinkOnHover", gridModeShowLinkOnHover);

			stream.Add("_textModeShowLinkOnHover", textModeShowLinkOnHover);
            stream.Add("_dataDrillView", dataDrillView);
			stream.Add("_saveGridSelectedRow", saveGridSelectedRow);

            stream.Add("_pickReportSource", pickReportSource);
            stream.Add("filtersSettingsMode", filtersSettingsMode);
            stream.Add("_showSearch", showSearch);
            stream.Add("_intervalBetweenEvents", intervalBetweenEvents);
            stream.Add("_refreshReportByFolder", refreshReportByFolder);
            stream.Add("_itemsAcrossIntersection", itemsAcrossIntersection);
        }

		#endregion

		/// <summary>
		/// The setter ignores assignments equal to the current value, so DefaultFolderID is raised
		/// only on a real change. The initial value is null.
		/// </summary>
		[WritableValue]
		[PropertyClassification(1, "Default Folder", new[] { BehaviorCategoryName })]
		[FolderPickerEditor]
		public virtual string DefaultFolderID {
			get { return defaultFolderID; }
			set {
				if (defaultFolderID == value) return;
				defaultFolderID = value;
				OnPropertyChanged("DefaultFolderID");
			}
		}

        /// <summary>
        /// Besides its own name, the setter raises IsNoControlVisible, which this class does not
        /// define, so anything bound to that name is re-evaluated when the report changes. Equal
        /// values are ignored.
        /// </summary>
        [WritableValue]
        [PropertyClassification(2, "Default Report", new[] { BehaviorCategoryName })]
		[ReportPickerEditor]
		public virtual string DefaultReportID {
			get { return defaultReportId; }
			set {
				if (defaultReportId == value) return;
				defaultReportId = value;
				OnPropertyChanged("DefaultReportID");
				OnPropertyChanged("IsNoControlVisible");
			}
		}

		/// <summary>
		/// Plain stored value with no change notification.
		/// </summary>
		[PropertyHidden, WritableValue]
		public virtual string DefaultReportName {
			get { return defaultReportName; }
			set { defaultReportName = value; }
		}

		/// <summary>
		/// Initial values for a newly created part. Read replaces only those for which it finds a
		/// key or applies its own fallback.
		/// </summary>
		private bool showSearch = true;
        private Views reportViews = DefaultReportViews;
		private DataDrillView dataDrillView = DataDrillView.Grid;
        private ViewSwitchMode viewSwitchMode = ViewSwitchMode.Button;
        private ShowSnapshotMode showSnapshotMode = ShowSnapshotMode.No;
        private TimeSpan snapshotTimespan = new TimeSpan(0);
        private bool showGroupActionsButton = true;
		private bool allowReportSelection = true;
		private bool getParametersFromPage = true;
		private string busyIndicatorText = "Loading...";
        private ShowFiltersMode showFiltersMode = ShowFiltersMode.InlineStartOpen;
		private NavigateBehavior gridModeNavigateBehavior = NavigateBehavior.Portal;
		private bool allowGrouping = true;
		private SettingsSaveMode saveGridSettingsMode = SettingsSaveMode.CurrentView;
		private SettingsSaveMode filtersSettingsMode = SettingsSaveMode.No;
		private string noDataMessage = "No data to display";
		private PreviewDisplayMode previewDisplayMode = PreviewDisplayMode.Outside;
		/// <summary>
		/// Starts as NaN. Because NaN never equals itself, PreviewWidth's equality check never
		/// matches it, and assigning NaN always stores and notifies.
		/// </summary>
		private double previewWidth = Double.NaN;
		private double previewHeight = 100;
		private double actionHeight = 100;
		private bool previewShowActions = true;
		private string busName = "SelectionBus";
		private bool allowGroupActions = false;
		private bool gridModeShowLinkOnHover = true;
		private bool textModeShowLinkOnHover = true;
		/// <summary>
		/// Starts at the current format number, so Tabs is refused only while a stored Version
		/// below 4 is in place.
		/// </summary>
		private int version = ReportViewerVersion;
		private string defaultFolderID = null;
		protected string defaultReportId = string.Empty;
		/// <summary>
		/// Default minimum refresh interval of five seconds, used by IntervalBetweenEvents.
		/// </summary>
		private TimeSpan intervalBetweenEvents = TimeSpan.FromSeconds(5);
		private bool refreshReportByFolder = true;
		private bool refreshOnTreeChange = false;
		private bool refreshOnCurrentFolderChange = false;
		private bool refreshOnAnyFolderChange = false;
		private bool refreshOnContainedEntityChange = false;
		

		/// <summary>
		/// String-array view of reportViews used by the property editor. Converting in both
		/// directions keeps a single flags value as the source of truth.
		/// </summary>
		[PropertyClassification(3, "View Mode", new[] { BehaviorCategoryName })]
        [EnumList(typeof(Views))]
		public string[] SelectedReportViews {
			// Names are listed in a fixed order: Data, Tiles, Matrix, Charts, Calendar, Blurb,
			// Text, Cells. This order comes from the checks, not from the flag values.
			get {
                List<string> listOfViews = new List<string>();
                if ((reportViews & Views.Data) == Views.Data) listOfViews.Add(DataViewName);
                if ((reportViews & Views.Tiles) == Views.Tiles) listOfViews.Add(TilesViewName);
                if ((reportViews & Views.Matrix) == Views.Matrix) listOfViews.Add(MatrixViewName);
                if ((reportViews & Views.Charts) == Views.Charts) listOfViews.Add(ChartsViewName);
                if ((reportViews & Views.Calendar) == Views.Calendar) listOfViews.Add(CalendarViewName);
                if ((reportViews & Views.Blurb) == Views.Blurb) listOfViews.Add(BlurbViewName);
                if ((reportViews & Views.Text) == Views.Text) listOfViews.Add(TextViewName);
                if ((reportViews & Views.Cells) == Views.Cells) listOfViews.Add(CellsViewName);
				return listOfViews.ToArray();
			}
			// Each known name found anywhere in the array sets its flag. Duplicates and unknown
			// entries have no extra effect. Example: { "Text", "Data", "Data" } gives Views.Data |
			// Views.Text. An empty array gives no views.
			set {
				int flags = 0;
                if (value.Contains(DataViewName)) flags |= (int)Views.Data;
                if (value.Contains(ChartsViewName)) flags |= (int)Views.Charts;
                if (value.Contains(MatrixViewName)) flags |= (int)Views.Matrix;
                if (value.Contains(TilesViewName)) flags |= (int)Views.Tiles;
                if (value.Contains(BlurbViewName)) flags |= (int)Views.Blurb;
                if (value.Contains(TextViewName)) flags |= (int)Views.Text;
                if (value.Contains(CalendarViewName)) flags |= (int)Views.Calendar;
                if (value.Contains(CellsViewName)) flags |= (int)Views.Cells;
                // Assigning through ReportViews rather than the field raises its notifications,
                // including AreChartButtonsVisible.
                ReportViews = (Views)flags;
				OnPropertyChanged("SelectedReportViews");

				RaiseViewsAvailabilityChanged();
			}
		}

		/// <summary>
		/// No equality check: every assignment raises ReportViews, AreChartButtonsVisible and all
		/// eight availability notifications, even when the value is unchanged.
		/// </summary>
		[PropertyHidden]
		public Views ReportViews {
            get { return reportViews; }
            set {
                reportViews = value;
				OnPropertyChanged("ReportViews");
				OnPropertyChanged("AreChartButtonsVisible");

				RaiseViewsAvailabilityChanged();
			}
		}

		/// <summary>
		/// Each of these flags tests only its own bit, so several can be true at once. The
		/// view-specific settings below reference them in PropertyHiddenByValue attributes.
		/// </summary>
		[PropertyHidden]
		public bool IsGridViewEnabled {
            get { return (reportViews & Views.Data) == Views.Data; }
		}

		[PropertyHidden]
		public bool IsChartViewEnabled {
            get { return (reportViews & Views.Charts) == Views.Charts; }
		}

		[PropertyHidden]
		public bool IsMatrixViewEnabled {
            get { return (reportViews & Views.Matrix) == Views.Matrix; }
		}

		[PropertyHidden]
		public bool IsBlurbViewEnabled {
            get { return (reportViews & Views.Blurb) == Views.Blurb; }
		}

		[PropertyHidden]
		public bool IsTextViewEnabled {
            get { return (reportViews & Views.Text) == Views.Text; }
		}

		[PropertyHidden]
		public bool IsTileViewEnabled {
            get { return (reportViews & Views.Tiles) == Views.Tiles; }
		}

		[PropertyHidden]
		public bool IsCalendarViewEnabled {
            get { return (reportViews & Views.Calendar) == Views.Calendar; }
		}

        [PropertyHidden]
        public bool IsCellsViewEnabled {
            get { return (reportViews & Views.Cells) == Views.Cells; }
        }

		/// <summary>
		/// Raises all eight availability names at once, because one change to reportViews can
		/// toggle any combination of them. Both ReportViews and SelectedReportViews call it.
		/// </summary>
		private void RaiseViewsAvailabilityChanged() {
			OnPropertyChanged("IsGridViewEnabled");
			OnPropertyChanged("IsMatrixViewEnabled");
			OnPropertyChanged("IsChartViewEnabled");
			OnPropertyChanged("IsBlurbViewEnabled");
			OnPropertyChanged("IsTextViewEnabled");
			OnPropertyChanged("IsTileViewEnabled");
			OnPropertyChanged("IsCalendarViewEnabled");
            OnPropertyChanged("IsCellsViewEnabled");
        }


		[PropertyClassification(4, "Data Drill View", new[] { BehaviorCategoryName })]
		public DataDrillView DataDrillView {
			get { return dataDrillView; }
			set {
				dataDrillView = value;
				OnPropertyChanged("DataDrillView");
			}
		}

        /// <summary>
        /// Stored, and used by the setter together with version, which decides whether Tabs is
        /// kept.
        /// </summary>
        [PropertyClassification(5, "View Switch Mode", new[] { BehaviorCategoryName })]
        [WritableValue]
		public ViewSwitchMode ViewSwitchMode {
            get { return viewSwitchMode; }
            set {
				// While version is below 4, Tabs is replaced by Button before the equality check.
				// So with version 3, assigning Tabs when the mode is already Button changes
				// nothing and raises nothing.
				if (version < 4) {
					if (value == ViewSwitchMode.Tabs) value = ViewSwitchMode.Button;
				}
                if (viewSwitchMode == value) return;
                viewSwitchMode = value;
                OnPropertyChanged("ViewSwitchMode");
                // Also raises IsSwitchModeButtonVisible, a name this class does not define, so
                // bindings to it are refreshed.
                OnPropertyChanged("IsSwitchModeButtonVisible");
            }
        }

        /// <summary>
        /// Persisted by Save under the filtersSettingsMode key, since the property has no
        /// WritableValue attribute.
        /// </summary>
        [PropertyClassification(6, "Save Filters", new[] { BehaviorCategoryName })]
        public SettingsSaveMode FiltersSettingsMode {
            get { return filtersSettingsMode; }
            set {
                filtersSettingsMode = value;
                OnPropertyChanged("FiltersSettingsMode");
            }
        }


		/// <summary>
		/// Most header settings below name this property in a PropertyHiddenByValue attribute with
		/// the value true.
		/// </summary>
		[WritableValue]
		[PropertyClassification(4, "Hide Header", new[] { BehaviorCategoryName })]
		public bool HideSilverpartHeader {
			get { return hideSilverpartHeader; }
			set {
				hideSilverpartHeader = value;
				OnPropertyChanged("HideSilverpartHeader");
			}
		}


		/// <summary>
		/// Also raises IsReportSelectorVisible. Equal values are ignored.
		/// </summary>
		[WritableValue]
		[PropertyClassification(1, "Show Report Selection", new[] { HeaderCategoryName })]
        [PropertyHiddenByValue("HideSilverpartHeader", true)]
		public bool AllowReportSelection {
			get { return allowReportSelection; }
			set {
				if (allowReportSelection == value) return;
				allowReportSelection = value;
				OnPropertyChanged("AllowReportSelection");
				OnPropertyChanged("IsReportSelectorVisible");
			}
		}

		/// <summary>
		/// Edited through SelectedPickReportSource and persisted by Save under _pickReportSource.
		/// No equality check, so every assignment notifies.
		/// </summary>
		[PropertyHidden]
		public PickReportSource PickReportSource {
			get { return pickReportSource; }
			set {
				pickReportSource = value;
				OnPropertyChanged("PickReportSource");
			}
		}

		[PropertyClassification(1, "Selection Folders", new[] { HeaderCategoryName })]
		[EnumList(typeof(PickReportSource))]
        [PropertyHiddenByValue("AllowReportSelection", false)]
        [PropertyHiddenByValue("HideSilverpartHeader", true)]
		public string[] SelectedPickReportSource {
			// Names come out in the order Current, Default, Root. All three appear for the default
			// flags.
			get {
				List<string> listOfViews = new List<string>();
				if ((pickReportSource & PickReportSource.CurrentFolder) == PickReportSource.CurrentFolder) listOfViews.Add(CurrentFolderName);
				if ((pickReportSource & PickReportSource.DefaultFolder) == PickReportSource.DefaultFolder) listOfViews.Add(DefaultFolderName);
				if ((pickReportSource & PickReportSource.RootFolder) == PickReportSource.RootFolder) listOfViews.Add(RootFolderName);
				return listOfViews.ToArray();
			}
			// Example: { "Root" } leaves only PickReportSource.RootFolder. An empty array clears
			// every source. Assigning through the PickReportSource property raises its
			// notification as well as this one.
			set {
				int flags = 0;
				if (value.Contains(CurrentFolderName)) flags |= (int)PickReportSource.CurrentFolder;
				if (value.Contains(DefaultFolderName)) flags |= (int)PickReportSource.DefaultFolder;
				if (value.Contains(RootFolderName)) flags |= (int)PickReportSource.RootFolder;
				PickReportSource = (PickReportSource)flags;
				OnPropertyChanged("SelectedPickReportSource");
			}
		}

		/// <summary>
		/// Stored without an equality check, so a change notification follows every assignment.
		/// </summary>
		[WritableValue]
		[PropertyClassification(2, "Save Report Selection", new[] { HeaderCategoryName })]
		[PropertyHiddenByValue("AllowReportSelection", false)]
        [PropertyHiddenByValue("HideSilverpartHeader", true)]
		public SettingsSaveMode SaveSelectedReportMode {
			get { return saveSelectedReport; }
			set {
				saveSelectedReport = value;
				OnPropertyChanged("SaveSelectedReport");
			}
		}

        /// <summary>
        /// Equal values are ignored. SnapshotTimespan's PropertyHiddenByValue attribute references
        /// this mode.
        /// </summary>
        [PropertyClassification(3, "Show Snapshots", new[] { HeaderCategoryName })]
        [WritableValue]
        [PropertyHiddenByValue("HideSilverpartHeader", true)]
        public ShowSnapshotMode ShowSnapshots {
            get { return showSnapshotMode; }
            set {
                if (showSnapshotMode == value) return;
                showSnapshotMode = value;
                OnPropertyChanged("ShowSnapshots");
            }
        }

        /// <summary>
        /// Linked by PropertyHiddenByValue to ShowSnapshots being NewerThen. It starts as a
        /// zero-length span.
        /// </summary>
        [PropertyClassification(4, "Snapshot TimeSpan", new[] { HeaderCategoryName })]
        [WritableValue]
        [PropertyHiddenByValue("ShowSnapshots", ShowSnapshotMode.NewerThen, false)]
        [PropertyHiddenByValue("HideSilverpartHeader", true)]
        public TimeSpan SnapshotTimespan {
            get { return snapshotTimespan; }
            set {
                snapshotTimespan = value;
                OnPropertyChanged("SnapshotTimespan");
            }
        }

		/// <summary>
		/// Each header button setter also raises a matching Is...Visible name so bindings recompute
		/// visibility. Equal values are ignored.
		/// </summary>
		[PropertyClassification(5, "Show Refresh As", new[] { HeaderCategoryName })]
		[WritableValue]
        [PropertyHiddenByValue("HideSilverpartHeader", true)]
		public OptionShowMode ShowRefreshButton {
			get { return showRefreshButton; }
			set {
				if (showRefreshButton == value) return;
				showRefreshButton = value;
				OnPropertyChanged("ShowRefreshButton");
				OnPropertyChanged("IsRefreshButtonVisible");
			}
		}

		[PropertyClassification(6, "Show Export As", new[] { HeaderCategoryName })]
        [PropertyHiddenByValue("HideSilverpartHeader", true)]
		[WritableValue]
		public OptionShowMode ShowExportButton {
			get { return showExportButton; }
			set {
				if (showExportButton == value) return;
				showExportButton = value;
				OnPropertyChanged("ShowExportButton");
				OnPropertyChanged("IsExportButtonVisible");
			}
		}

		[PropertyClassification(7, "Show Favorites As", new[] { HeaderCategoryName })]
		[WritableValue]
        [PropertyHiddenByValue("HideSilverpartHeader", true)]
		public OptionShowMode ShowFavoriteButton {
			get { return showFavoriteButton; }
			set {
				if (showFavoriteButton == value) return;
				showFavoriteButton = value;
				OnPropertyChanged("ShowFavoriteButton");
				OnPropertyChanged("IsFavoriteButtonVisible");
			}
		}

		[PropertyClassification(8, "Show Edit Filters As", new[] { HeaderCategoryName })]
		[WritableValue]
        [PropertyHiddenByValue("HideSilverpartHeader", true)]
		public OptionShowMode ShowRTEButton {
			get { return showRteButton; }
			set {
				if (showRteButton == value) return;
				showRteButton = value;
				OnPropertyChanged("ShowRTEButton");
				OnPropertyChanged("IsRTEButtonVisible");
			}
		}

		/// <summary>
		/// Raises two visibility names, one each for the save and save-as buttons, since both
		/// depend on this one mode.
		/// </summary>
		[PropertyClassification(9, "Show Save Report As", new[] { HeaderCategoryName })]
		[WritableValue]
        [PropertyHiddenByValue("HideSilverpartHeader", true)]
		public OptionShowMode ShowReportSaveButton {
			get { return showReportSaveButton; }
			set {
				if (showReportSaveButton == value) return;
				showReportSaveButton = value;
				OnPropertyChanged("ShowReportSaveButton");
				OnPropertyChanged("IsSaveReportButtonVisible");
				OnPropertyChanged("IsSaveAsReportButtonVisible");
			}
		}

        /// <summary>
        /// Linked by PropertyHiddenByValue to ShowRTEButton being Button. Persisted by Save under
        /// ShowFiltersMode.
        /// </summary>
        [PropertyClassification(10, "Open Filters As", new[] { HeaderCategoryName })]
        [PropertyHiddenByValue("ShowRTEButton", OptionShowMode.Button, false)]
        [PropertyHiddenByValue("HideSilverpartHeader", true)]
        public ShowFiltersMode ShowFiltersMode {
			get { return showFiltersMode; }
			set { 
				showFiltersMode = value;
				OnPropertyChanged("ShowFiltersMode");
			}
		}


		/// <summary>
		/// Persisted by Save as _showSearch. Also raises IsFilterButtonVisible, and equal values
		/// are ignored.
		/// </summary>
		[PropertyClassification(11, "Show Search", new[] { HeaderCategoryName, "Search" })]
        [PropertyHiddenByValue("HideSilverpartHeader", true)]
		public bool ShowSearch {
			get { return showSearch; }
			set {
				if (showSearch == value) return;
				showSearch = value;
				OnPropertyChanged("ShowSearch");
				OnPropertyChanged("IsFilterButtonVisible");
			}
		}

		/// <summary>
		/// Linked by PropertyHiddenByValue to ShowSearch being true.
		/// </summary>
		[PropertyClassification(12, "Keep Search Open", new[] { HeaderCategoryName, "Search" })]
        [PropertyHiddenByValue("HideSilverpartHeader", true)]
		[WritableValue]
        [PropertyHiddenByValue("ShowSearch", true, false)]
		public bool KeepSearchOpen {
			get { return keepSearchOpen; }
			set {
				keepSearchOpen = value;
				OnPropertyChanged("KeepSearchOpen");
			}
		}

        
        #region Actions

		/// <summary>
		/// Actions can be filtered independently by category and by name. Each filter pairs a flag
		/// with a string array, and each array's property is linked to its flag by
		/// PropertyHiddenByValue.
		/// </summary>
		[WritableValue]
        [PropertyClassification(1, "By Categories", new[] { ActionsCategoryName, "Filter Actions" })]
        public bool FilterActions {
            get { return filterActions; }
            set {
                filterActions = value;
                OnPropertyChanged("FilterActions");
            }
        }
        
        [WritableValue]
        [PropertyClassification(2, "Categories to Show", new[] { ActionsCategoryName, "Filter Actions" })]
        [PropertyHiddenByValue("FilterActions", true, false)]
        public string[] ActionCategoriesToShow {
            get { return this.actionCategoriesToShow; }
            set {
                this.actionCategoriesToShow = value;
                this.OnPropertyChanged("ActionCategoriesToShow");
            }
        }

	    [WritableValue]
		[PropertyClassification(3, "By Names", new[] { ActionsCategoryName, "Filter Actions" })]
	    public bool FilterActionsByName {
		    get { return filterActionsByName; }
		    set {
			    filterActionsByName = value;
			    OnPropertyChanged("FilterActionsByName");
            }
	    }

		[WritableValue]
        [PropertyClassification(4, "Names to Show", new[] { ActionsCategoryName, "Filter Actions" })]
        [PropertyHiddenByValue("FilterActionsByName", true, false)]
	    public string[] ActionNamesToShow {
		    get { return this.actionNamesToShow; }
		    set {
                this.actionNamesToShow = value;
                this.OnPropertyChanged("ActionNamesToShow");
            }
	    }
        #endregion

        /// <summary>
        /// Because bool? is compared with ==, moving between any two of null, true and false raises
        /// the notification.
        /// </summary>
        [WritableValue]
        [PropertyHiddenByValue("IsGridViewEnabled", true, false)]
        [PropertyClassification(0, "Can Add Columns", new[] { ViewsCategoryName, "Grid" })]
		[SilverPartPropertyEditor(DEFAULT_STRING, TRUE_STRING, FALSE_STRING)]
		public bool? CanAddColumns {
            get { return this.canAddColumns; }
            set {
                if (this.canAddColumns == value) return;
                this.canAddColumns = value;
                this.OnPropertyChanged("CanAddColumns");
            }
        }

        /// <summary>
        /// Also raises IsGroupActionsButtonVisible. Equal values are ignored.
        /// </summary>
        [WritableValue]
        [PropertyHiddenByValue("IsGridViewEnabled", true, false)]
        [PropertyClassification(1, "Show Group Actions Button", new[] { ViewsCategoryName, "Grid" })]
        public bool ShowGroupActionsButton {
			get { return showGroupActionsButton; }
			set {
                if (showGroupActionsButton == value) return;
                showGroupActionsButton = value;
                OnPropertyChanged("ShowGroupActionsButton");
                OnPropertyChanged("IsGroupActionsButtonVisible");
            }
        }

        /// <summary>
        /// Persisted by Save under _gridModeShowLinkOnHover.
        /// </summary>
        [PropertyClassification(2, "Always Show Action On Row", new[] { ViewsCategoryName, "Grid" })]
		[PropertyHiddenByValue("IsGridViewEnabled", true, false)]
        public bool GridModeShowLinkOnHover {
			get { return gridModeShowLinkOnHover; }
			set {
				gridModeShowLinkOnHover = value;
				OnPropertyChanged("GridModeShowLinkOnHover");
			}
		}

        /// <summary>
        /// Persisted by Save under SaveGridSettingsMode. Read may derive it from the older
        /// AllowSettingsPersitance flag.
        /// </summary>
        [PropertyClassification(3, "Allow Settings Persistence", new[] { ViewsCategoryName, "Grid" })]
		[PropertyHiddenByValue("IsGridViewEnabled", true, false)]
		public SettingsSaveMode SaveGridSettingsMode {
			get { return saveGridSettingsMode; }
			set {
				saveGridSettingsMode = value;
				OnPropertyChanged("SaveGridSettingsMode");
			}
		}

        /// <summary>
        /// Linked by PropertyHiddenByValue to SaveGridSettingsMode being No. Persisted by Save
        /// under _saveGridSelectedRow.
        /// </summary>
        [PropertyClassification(4, "Remember Grid Row", new[] { ViewsCategoryName, "Grid" })]
        [PropertyHiddenByValue("IsGridViewEnabled", true, false)]
        [PropertyHiddenByValue("SaveGridSettingsMode", SettingsSaveMode.No)]
		public bool SaveGridSelectedRow {
			get { return saveGridSelectedRow; }
			set {
				saveGridSelectedRow = value;
				OnPropertyChanged("SaveGridSelectedRow");
			}

		}

        /// <summary>
        /// The setter stores the name without raising a change notification. The default is
        /// "SelectionBus".
        /// </summary>
        [PropertyClassification(6, "Notification Group", new[] { ViewsCategoryName, "Grid" })]
        [PropertyHiddenByValue("IsGridViewEnabled", true, false)]
		[WritableValue]
		public string BusName {
			get { return busName; }
			set {
				busName = value;
			}
        }

        [PropertyClassification(1, "Use Paging", new[] { ViewsCategoryName, "Grid", "Paging" })]
        [PropertyHiddenByValue("IsGridViewEnabled", true, false)]
        [WritableValue]
        [SilverPartPropertyEditor(DEFAULT_STRING, TRUE_STRING, FALSE_STRING)]
        public bool? UsePaging {
            get { return usePaging; }
            set {
                if (usePaging == value) return;
                usePaging = value;
                OnPropertyChanged("UsePaging");
            }
        }

        [WritableValue]
        [PropertyHiddenByValue("UsePaging", true, false)]
        [PropertyClassification(2, "Rows Per Page", new[] { ViewsCategoryName, "Grid", "Paging" })]
        [PropertyHiddenByValue("IsGridViewEnabled", true, false)]
        public int RowsPerPage {
            // Example: a stored 0 or -3 reads as 500, while 25 reads as 25.
            get { return rowsPerPage < 1 ? 500 : rowsPerPage; }
            set {
                // The comparison uses the raw field. With the field at 0, setting 500 still stores
                // 500 and notifies, even though the getter already reported 500.
                if (rowsPerPage == value) return;
                rowsPerPage = value;
                OnPropertyChanged("RowsPerPage");
            }
		}

        [PropertyClassification(1, "Enabled", new[] { ViewsCategoryName, "Grid", "Grouping" })]
        [PropertyHiddenByValue("IsGridViewEnabled", true, false)]
        [WritableValue]
        public bool AllowGrouping {
			get { return allowGrouping; }
			set {
				if (allowGrouping == value) return;
				allowGrouping = value;
				OnPropertyChanged("AllowGrouping");
			}
		}

        /// <summary>
        /// Linked by PropertyHiddenByValue to both IsGridViewEnabled and AllowGrouping.
        /// </summary>
        [PropertyHiddenByValue("IsGridViewEnabled", true, false)]
		[PropertyHiddenByValue("AllowGrouping", false)]
        [PropertyClassification(2, "Collapse On Load", new[] { ViewsCategoryName, "Grid", "Grouping" })]
        [WritableValue]
		public bool CollapseGroupsOnLoading {
			get { return collapseGroupsOnLoading; }
			set {
				collapseGroupsOnLoading = value;
				OnPropertyChanged("CollapseGroupsOnLoading");
			}
		}

		/// <summary>
		/// Also raises ToggleSelectionToolTipText, a name not defined in this class.
		/// </summary>
		[PropertyHidden]
		public bool AllowGroupActions {
			get { return allowGroupActions; }
			set {
				allowGroupActions = value;
				OnPropertyChanged("AllowGroupActions");
				OnPropertyChanged("ToggleSelectionToolTipText");
			}
		}

        [WritableValue]
		[PropertyClassification(4, "Show Group Collapse/Expand As", new[] { ViewsCategoryName, "Grid", "Grouping" })]
        [PropertyHiddenByValue("IsGridViewEnabled", true, false)]
		[PropertyHiddenByValue("AllowGrouping", false)]
		public OptionShowMode ShowGroupExpanderMode {
			get { return showGroupExpanderMode; }
			set {
				if (showGroupExpanderMode == value) return;
				showGroupExpanderMode = value;
				OnPropertyChanged("ShowGroupExpanderMode");
				OnPropertyChanged("IsGroupExpanderButtonVisible");
			}
		}


		/// <summary>
		/// Also raises HasPreview and CanSetPreviewWidth, whose values depend only on this mode.
		/// </summary>
		[WritableValue]
        [PropertyClassification(1, "Display Mode", new[] { SettingsCategoryName, "Preview" })]
		public PreviewDisplayMode PreviewDisplayMode {
			get { return previewDisplayMode; }
			set {
				if (previewDisplayMode == value) return;
				previewDisplayMode = value;
				OnPropertyChanged("PreviewDisplayMode");
				OnPropertyChanged("HasPreview");
				OnPropertyChanged("CanSetPreviewWidth");
			}
		}

		[PropertyHidden]
		public bool HasPreview {
			// True for every mode except None and RightSide. For example, Outside, the default,
			// gives true.
			get { return previewDisplayMode != PreviewDisplayMode.None && previewDisplayMode != PreviewDisplayMode.RightSide; }
		}

		[PropertyHidden]
		public bool CanSetPreviewWidth {
			// True only for Tooltip and RightSide. RightSide is therefore the mode where this is
			// true while HasPreview is false.
			get { return previewDisplayMode == PreviewDisplayMode.Tooltip || previewDisplayMode == PreviewDisplayMode.RightSide; }
		}

        [WritableValue]
        [PropertyClassification(2, "Width", new[] { SettingsCategoryName, "Preview" })]
        [PropertyHiddenByValue("CanSetPreviewWidth", true, false)]
		public double PreviewWidth {
			get { return previewWidth; }
			set {
				if (previewWidth == value) return;
				previewWidth = value;
				OnPropertyChanged("PreviewWidth");
			}
		}

		[WritableValue]
        [PropertyClassification(3, "Height", new[] { SettingsCategoryName, "Preview" })]
		[PropertyHiddenByValue("HasPreview", true, false)]
		public double PreviewHeight {
			get { return previewHeight; }
			set {
				if (previewHeight == value) return;
				previewHeight = value;
				OnPropertyChanged("PreviewHeight");
			}
		}

		/// <summary>
		/// Linked by PropertyHiddenByValue to PreviewDisplayMode being RightSide and to
		/// PreviewShowActions.
		/// </summary>
		[WritableValue]
        [PropertyClassification(3, "Height", new[] { SettingsCategoryName, "Preview" })]
		[PropertyHiddenByValue("PreviewDisplayMode", PreviewDisplayMode.RightSide, false)]
		[PropertyHiddenByValue("PreviewShowActions", true, false)]
		public double ActionHeight {
			get { return actionHeight; }
			set {
				if (actionHeight == value) return;
				actionHeight = value;
				// NaN or 0 is replaced by 100 after the equality check. Example: setting 0 stores
				// 100. Since NaN never equals anything, assigning NaN always passes the check and
				// ends as 100.
				if (Double.IsNaN(actionHeight) || actionHeight == 0) actionHeight = 100;
				OnPropertyChanged("ActionHeight");
			}
		}

		[WritableValue]
        [PropertyClassification(4, "Show Actions", new[] { SettingsCategoryName, "Preview" })]
		public bool PreviewShowActions {
			get { return previewShowActions; }
			set {
				if (previewShowActions == value) return;
				previewShowActions = value;
				OnPropertyChanged("PreviewShowActions");
			}
		}

		[PropertyHidden]
		public bool DisplayMinActions {
			// Requires ReportViews to equal exactly Views.Blurb. Example: with ShowActionBar on,
			// Blurb alone gives true, but Blurb | Text gives false.
			get { return showActionBar && ReportViews == Views.Blurb; }
		}

        [WritableValue]
        [PropertyClassification(1, "Columns", new[] { ViewsCategoryName, "Blurb View" })]
        [PropertyHiddenByValue("IsBlurbViewEnabled", false, true)]
        public int DisplayColumns {
            // Example: a stored 0 or -2 reads as 1. The setter stores the raw value and raises no
            // notification.
            get { return displayColumns < 1 ? 1 : displayColumns; }
            set {
                displayColumns = value;
            }
        }

        [WritableValue]
        [PropertyClassification(2, "Show Action Bar", new[] { ViewsCategoryName, "Blurb View" })]
		[PropertyHiddenByValue("IsBlurbViewEnabled", false, true)]
		public bool ShowActionBar {
            get { return showActionBar; }
            set {
                // Also raises DisplayMinActions, which depends on this flag.
                showActionBar = value;
                OnPropertyChanged("ShowActionBar");
                OnPropertyChanged("DisplayMinActions");
            }
        }

        /// <summary>
        /// Linked by PropertyHiddenByValue to DisplayMinActions, so it follows both ShowActionBar
        /// and the current views.
        /// </summary>
        [WritableValue]
        [PropertyClassification(3, "Minimum Number of Primary Actions", new[] { ViewsCategoryName, "Blurb View" })]
        [PropertyHiddenByValue("IsBlurbViewEnabled", false, true)]
        [PropertyHiddenByValue("DisplayMinActions", true, false)]
        public int MinPrimaryActions {
            get { return minPrimaryActions; }
            set {
                minPrimaryActions = value;
                OnPropertyChanged("MinPrimaryActions");
            }
        }

        [WritableValue]
        [PropertyClassification(4, "Minimum Number of Secondary Actions", new[] { ViewsCategoryName, "Blurb View" })]
        [PropertyHiddenByValue("IsBlurbViewEnabled", false, true)]
        [PropertyHiddenByValue("DisplayMinActions", true, false)]
        public int MinSecondaryActions {
            get { return minSecondaryActions; }
            set {
                minSecondaryActions = value;
                OnPropertyChanged("MinSecondaryActions");
            }
        }

        /// <summary>
        /// Column, row and item sizes each pair a MatrixCellSizeMode with values that
        /// PropertyHiddenByValue links to the UseMinimum or UseValue mode.
        /// </summary>
        [WritableValue]
        [PropertyHiddenByValue("IsMatrixViewEnabled", true, false)]
        [PropertyClassification(1, "Column Size Mode", new[] { ViewsCategoryName, MatrixViewName })]
        public MatrixCellSizeMode ColumnSizeMode {
			get { return columnSizeMode; }
			set {
				if (columnSizeMode == value) return;
				columnSizeMode = value;
				OnPropertyChanged("ColumnSizeMode");
			}
		}

        [PropertyClassification(2, "Minimum Column Width", new[] { ViewsCategoryName, "Matrix" })]
        [PropertyHiddenByValue("IsMatrixViewEnabled", true, false)]
        [PropertyHiddenByValue("ColumnSizeMode", MatrixCellSizeMode.UseMinimum, false)]
        [WritableValue]
		public double MinimumColumnWidth {
			get { return minimumColumnWidth; }
			set {
				if (minimumColumnWidth == value) return;
				minimumColumnWidth = value;
				OnPropertyChanged("MinimumColumnWidth");
			}
		}

        [PropertyHiddenByValue("IsMatrixViewEnabled", false, true)]
        [PropertyClassification(3, "Column Width", new[] { ViewsCategoryName, "Matrix" })]
        [WritableValue]
		[PropertyHiddenByValue("ColumnSizeMode", MatrixCellSizeMode.UseValue, false)]
		public double ColumnDesiredWidth {
			get { return columnDesiredWidth; }
			set {
				if (columnDesiredWidth == value) return;
				columnDesiredWidth = value;
				OnPropertyChanged("ColumnDesiredWidth");
			}
		}

        [WritableValue]
        [PropertyClassification(4, "Row Size Mode", new[] { ViewsCategoryName, "Matrix" })]
        [PropertyHiddenByValue("IsMatrixViewEnabled", true, false)]
        public MatrixCellSizeMode RowSizeMode {
			get { return rowSizeMode; }
			set {
				if (rowSizeMode == value) return;
				rowSizeMode = value;
				OnPropertyChanged("RowSizeMode");
			}
		}

        [PropertyHiddenByValue("IsMatrixViewEnabled", true, false)]
        [PropertyHiddenByValue("RowSizeMode", MatrixCellSizeMode.UseMinimum, false)]
        [WritableValue]
		[PropertyClassification(5, "Minimum Row Height", new[] { ViewsCategoryName, "Matrix" })]
		public double MinimumRowHeight {
			get { return minimumRowHeight; }
			set {
				if (minimumRowHeight == value) return;
				minimumRowHeight = value;
				OnPropertyChanged("MinimumRowHeight");
			}
		}

		[PropertyHiddenByValue("IsMatrixViewEnabled", true, false)]
		[PropertyHiddenByValue("RowSizeMode", MatrixCellSizeMode.UseValue, false)]
		[WritableValue]
		[PropertyClassification(6, "Row Height", new[] { ViewsCategoryName, "Matrix" })]
		public double RowDesiredHeight {
			get { return rowDesiredHeight; }
			set {
				if (rowDesiredHeight == value) return;
				rowDesiredHeight = value;
				OnPropertyChanged("RowDesiredHeight");
			}
		}

        [WritableValue]
		[PropertyHiddenByValue("IsMatrixViewEnabled", true, false)]
        [PropertyClassification(7, "Item Size Mode", new[] { ViewsCategoryName, "Matrix" })]
		public MatrixCellSizeMode ItemSizeMode {
			get { return itemSizeMode; }
			set {
				if (itemSizeMode == value) return;
				itemSizeMode = value;
				OnPropertyChanged("ItemSizeMode");
			}
		}

		[PropertyHiddenByValue("ItemSizeMode", MatrixCellSizeMode.UseValue, false)]
		[WritableValue]
		[PropertyClassification(8, "Item Width", new[] { ViewsCategoryName, "Matrix" })]
		[PropertyHiddenByValue("IsMatrixViewEnabled", true, false)]
		public double ItemWidth {
			get { return itemWidth; }
			set {
				if (itemWidth == value) return;
				itemWidth = value;
				OnPropertyChanged("ItemWidth");
			}
		}

		[PropertyHiddenByValue("ItemSizeMode", MatrixCellSizeMode.UseValue, false)]
		[WritableValue]
		[PropertyClassification(9, "Item Height", new[] { ViewsCategoryName, "Matrix" })]
		[PropertyHiddenByValue("IsMatrixViewEnabled", true, false)]
		public double ItemHeight {
			get { return itemHeight; }
			set {
				if (itemHeight == value) return;
				itemHeight = value;
				OnPropertyChanged("ItemHeight");
			}
		}

		[PropertyHiddenByValue("IsMatrixViewEnabled", true, false)]
        [PropertyClassification(9, "Items Across Intersection", new[] { ViewsCategoryName, "Matrix" })]
        public int ItemsAcrossIntersection {
			// Read stores 1 when its key is missing. The property has no WritableValue attribute,
			// so Save writes it explicitly.
			get { return itemsAcrossIntersection; }
			set {
				if (itemsAcrossIntersection == value) return;
                // Negative input becomes 1 after the equality check, so -5 stores 1. Zero is
                // stored as given.
                if (value < 0)
                    value = 1;
				itemsAcrossIntersection = value;
                OnPropertyChanged("ItemAcrossIntersection");
			}
		}

		/// <summary>
		/// Also raises AreChartButtonsVisible, IsAddChartButtonVisible and
		/// IsRemoveChartButtonVisible, none of which are defined in this class.
		/// </summary>
		[WritableValue]
		[PropertyClassification(1, "Show Add/Remove Chart As", new[] { ViewsCategoryName, "Chart" })]
		[PropertyHiddenByValue("IsChartViewEnabled", true, false)]
		public OptionShowMode ShowChartButtonsMode {
			get { return showChartButtonsMode; }
			set {
				if (showChartButtonsMode == value) return;
				showChartButtonsMode = value;
				OnPropertyChanged("ShowChartButtonsMode");
				OnPropertyChanged("AreChartButtonsVisible");
				OnPropertyChanged("IsAddChartButtonVisible");
				OnPropertyChanged("IsRemoveChartButtonVisible");
			}
		}

		/// <summary>
		/// Persisted by Save under _textModeShowLinkOnHover.
		/// </summary>
		[PropertyClassification(1, "Always Show Action On Row", new[] { ViewsCategoryName, "Text" })]
		[PropertyHiddenByValue("IsTextViewEnabled", false)]
		public bool TextModeShowLinkOnHover {
			get { return textModeShowLinkOnHover; }
			set {
				textModeShowLinkOnHover = value;
				OnPropertyChanged("TextModeShowLinkOnHover");
			}
		}

        [WritableValue]
        [PropertyClassification(1, "Auto Refresh", new[] { SettingsCategoryName, "Refresh" })]
        public bool AutoRefresh { 
            get { return autoRefresh;}
            set {
                autoRefresh = value;
                OnPropertyChanged("AutoRefresh");
            }
        }

        /// <summary>
        /// Linked by PropertyHiddenByValue to AutoRefresh. No range check is applied to the span.
        /// </summary>
        [WritableValue]
        [PropertyClassification(2, "Refresh Time", new[] { SettingsCategoryName, "Refresh" })]
        [PropertyHiddenByValue("AutoRefresh", false, true)]
        public TimeSpan AutoRefreshInterval
        {
            get { return autoRefreshInterval; }
            set
            {
                autoRefreshInterval = value;
                OnPropertyChanged("AutoRefreshInterval");
            }
        }

		/// <summary>
		/// Each of the four change triggers raises ConfigureMinRefreshInterval, but only when its
		/// own value actually changes.
		/// </summary>
		[WritableValue]
		[PropertyClassification(3, "On Any Folder Change", new[] { SettingsCategoryName, "Refresh" })]
		public bool RefreshOnAnyFolderChange {
			get { return refreshOnAnyFolderChange; }
			set {
				if (refreshOnAnyFolderChange != value) {
					refreshOnAnyFolderChange = value;
					OnPropertyChanged("RefreshOnAnyFolderChange");
					OnPropertyChanged("ConfigureMinRefreshInterval");
				}
			}
		}

		[WritableValue]
		[PropertyClassification(4, "On Contained Entity Change", new[] { SettingsCategoryName, "Refresh" })]
		public bool RefreshOnContainedEntityChange {
			get { return refreshOnContainedEntityChange; }
			set {
				if (refreshOnContainedEntityChange != value) {
					refreshOnContainedEntityChange = value;
					OnPropertyChanged("RefreshOnContainedEntityChange");
					OnPropertyChanged("ConfigureMinRefreshInterval");
				}
			}
		}

		[WritableValue]
		[PropertyClassification(5, "On Current Folder Change", new[] { SettingsCategoryName, "Refresh" })]
		public bool RefreshOnCurrentFolderChange {
			get { return refreshOnCurrentFolderChange; }
			set {
				if (refreshOnCurrentFolderChange != value) {
					refreshOnCurrentFolderChange = value;
					OnPropertyChanged("RefreshOnCurrentFolderChange");
					OnPropertyChanged("ConfigureMinRefreshInterval");
				}
			}
		}

		[WritableValue]
		[PropertyClassification(6, "On Tree Change", new[] { SettingsCategoryName, "Refresh" })]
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
		public bool ConfigureMinRefreshInterval {
			// True when any of the four triggers is on. Example: only RefreshOnTreeChange true
			// gives true, and all four false gives false.
			get { return refreshOnAnyFolderChange || refreshOnContainedEntityChange || refreshOnCurrentFolderChange
						|| refreshOnTreeChange; }
		}

		/// <summary>
		/// Linked by PropertyHiddenByValue to ConfigureMinRefreshInterval. Persisted by Save under
		/// _intervalBetweenEvents, with five seconds as the default.
		/// </summary>
		[PropertyClassification(7, "Minimum Refresh Interval", new[] { SettingsCategoryName, "Refresh" })]
		[PropertyHiddenByValue("ConfigureMinRefreshInterval", true, false)]
		public TimeSpan IntervalBetweenEvents {
			get { return intervalBetweenEvents; }
			set {
				intervalBetweenEvents = value;
				OnPropertyChanged("IntervalBetweenEvents");
			}
		}

		/// <summary>
		/// Persisted by Save under _refreshReportByFolder. Defaults to true on a new part and when
		/// the key is missing.
		/// </summary>
		[PropertyClassification(8, "Report Update For Folder", new[] { SettingsCategoryName, "Refresh" })]
		public bool RefreshReportByFolder {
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

		/// <summary>
		/// Also raises EditReportKeys, which is derived from this flag and RefreshReportByKey.
		/// </summary>
		[WritableValue]
        [PropertyClassification(9, "Report Key Update For Folder", new[] { SettingsCategoryName, "Refresh" })]
		public bool RefreshReportByFolderAndKey {
			get { return refreshReportByFolderAndKey; }
			set {
				if (refreshReportByFolderAndKey != value) {
					refreshReportByFolderAndKey = value;
					OnPropertyChanged("RefreshReportByFolderAndKey");
                    OnPropertyChanged("EditReportKeys");
				}

			}
        }

        [WritableValue]
        [PropertyClassification(10, "Report Key Update", new[] { SettingsCategoryName, "Refresh" })]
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
            // True when either key-based refresh flag is on. RefreshReportKeys is linked to this
            // by PropertyHiddenByValue.
            get { return refreshReportByFolderAndKey || refreshReportByKey; }
        }

		[WritableValue]
        [PropertyClassification(11, "Report Keys", new[] { SettingsCategoryName, "Refresh" })]
		[PropertyHiddenByValue("EditReportKeys", true, false)]
		public string[] RefreshReportKeys {
			// May be null. It is stored as given without copying or validation.
			get { return refreshReportKeys; }
			set {
				refreshReportKeys = value;
				OnPropertyChanged("RefreshReportKeys");
			}
		}

        /// <summary>
        /// Persisted by Save under _gridModeNavigateBehavior, with Portal as the default.
        /// </summary>
        [PropertyClassification(1, "Navigate Action", new[] { SettingsCategoryName })]
		public NavigateBehavior GridModeNavigateBehavior {
			get { return gridModeNavigateBehavior; }
			set {
				gridModeNavigateBehavior = value;
				OnPropertyChanged("GridModeNavigateBehavior");
			}
		}

        [WritableValue]
        [PropertyClassification(2, "Get Parameters From Page", new[] { SettingsCategoryName })]
		public bool GetParametersFromPage {
			get { return getParametersFromPage; }
			set {
				if (getParametersFromPage == value) return;
				getParametersFromPage = value;
				OnPropertyChanged("GetParametersFromPage");
			}
		}

        [PropertyClassification(3, "Show loading indicator", new[] { SettingsCategoryName })]
        [WritableValue]
		public bool ShowBusyIndicator {
			get { return showBusyIndicator; }
			set {
				showBusyIndicator = value;
				OnPropertyChanged("ShowBusyIndicator");
			}
		}

        [PropertyClassification(4, "No Data Message", new[] { SettingsCategoryName })]
        [WritableValue]
		public string NoDataMessage {
			get { return noDataMessage; }
			set {
				noDataMessage = value;
				OnPropertyChanged("NoDataMessage");
			}
		}

        /// <summary>
        /// Linked by PropertyHiddenByValue to ShowBusyIndicator. The default text is "Loading...".
        /// </summary>
        [PropertyClassification(5, "Loading indicator text", new[] { SettingsCategoryName })]
        [WritableValue]
		[PropertyHiddenByValue("ShowBusyIndicator", false, true)]
		public string BusyIndicatorText {
			get { return busyIndicatorText; }
			set {
				busyIndicatorText = value;
				OnPropertyChanged("BusyIndicatorText");
			}
		}

        /// <summary>
        /// The editor is named by an assembly-qualified type string, so renaming that editor type
        /// or its assembly requires updating this string.
        /// </summary>
        [PropertyClassification(1, "Tab to Print", new[] { SettingsCategoryName })]
		[WritableValue]
        [PropertyEditor("Welnotec.Components.Page.ReportViewer.Editors.ReportViewerTabSelectorEditor, welnotec.components.page, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public string TabToPrint {
            get { return viewToPrint; }
            set {
                viewToPrint = value;
                OnPropertyChanged("TabToPrint");
            }
        }

		/// <summary>
		/// Backing field for TabToPrint, declared after the property that uses it.
		/// </summary>
		private string viewToPrint = string.Empty;

	}
}
