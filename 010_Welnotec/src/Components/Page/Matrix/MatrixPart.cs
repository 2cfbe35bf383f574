/*
 * Describes a page part that shows a report's data as a matrix, holding the report source, display
 * sizing, filter and refresh settings as editable properties that raise change notifications. Two
 * hidden computed flags, ConfigureMinRefreshInterval and EditReportKeys, combine other settings.
 * The setters feeding them also notify the computed name, so that properties whose visibility
 * depends on them update. Persistence goes through the explicit IWritable Read and Save, which
 * call the base first and then handle five values by fixed keys, with defaults when a key is
 * missing.
 */
using System;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Utilities.validation.Rules;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI.Controls;
using TorveNor.Utilities.images;
using TorveNor.Design.ConfigurationStorage;
using Welnotec.Components.Page.ReportViewer;
using Decisions.Silverlight.UI.Controls.Matrix;
using TorveNor.Utilities;
using Welnotec.Components.Page.Matrix;
using TorveNor;

namespace Welnotec.Components.Page.Matrix
{
    /// <summary>
    /// A Decisions.Silverlight.Controls.SilverPart which displays a report grouped
    /// </summary>
    [TorveNor.Design.ConfigurationStorage.Attributes.Writable]
    public class MatrixPart : SilverPart, IWritable
    {
        /// <summary>
        /// Shared category name for the report source property, kept as a constant because
        /// attribute arguments must be compile-time values.
        /// </summary>
        private const string MatrixDataSection = "Matrix Data";
        /// <summary>
        /// Default Constructor
        /// </summary>
        public MatrixPart()
        {
            
        }
        private string reportId;
        private bool autoRefresh;
        /// <summary>
        /// No initializer, so a new part starts with TimeSpan.Zero until the interval is set.
        /// </summary>
        private TimeSpan autoRefreshInterval;
        private bool refreshOnTreeChange = false;
        private bool refreshOnCurrentFolderChange = false;
        private bool refreshOnAnyFolderChange = false;
        private bool refreshOnContainedEntityChange = false;
        /// <summary>
        /// Starts at five seconds; Read keeps this value when the stream has no
        /// _intervalBetweenEvents key.
        /// </summary>
        private TimeSpan intervalBetweenEvents = TimeSpan.FromSeconds(5);
        /// <summary>
        /// Starts true and, like intervalBetweenEvents, keeps its initializer when Read finds no
        /// stored value.
        /// </summary>
        private bool refreshReportByFolder = true;
        private bool refreshReportByFolderAndKey;
        private bool refreshReportByKey;
        /// <summary>
        /// Null until assigned; nothing in this class replaces null with an empty array.
        /// </summary>
        private string[] refreshReportKeys;
        /// <summary>
        /// Read resets this to Grid when the stream lacks _dataDrillView, so the initializer and
        /// the read default agree.
        /// </summary>
        private ReportViewer.DataDrillView dataDrillView = ReportViewer.DataDrillView.Grid;
        private Decisions.Silverlight.UI.Controls.Matrix.MatrixCellSizeMode columnSizeMode;
        private double minimumColumnWidth;
        private double columnDesiredWidth;
        private Decisions.Silverlight.UI.Controls.Matrix.MatrixCellSizeMode rowSizeMode;
        private double minimumRowHeight;
        private double rowDesiredHeight;
        private Decisions.Silverlight.UI.Controls.Matrix.MatrixCellSizeMode itemSizeMode;
        private double itemWidth;
        private double itemHeight;
        private int itemsAcrossIntersection;
        private bool showConfiguration;
        private bool allowCustomization;
        /// <summary>
        /// No initializer, so the enum's default value applies to a new instance, but Read sets
        /// InlineStartOpen when the stream has no ShowFiltersMode key.
        /// </summary>
        private ReportViewer.ShowFiltersMode showFiltersMode;
        private bool keepSearchOpen;
        private bool showSilverpartHeader;

        /// <summary>
        /// String path of the report to display
        /// </summary>
        [ReportWithMatrixPickerEditor]
        [WritableValue]
        [PropertyClassification(0, "Matrix Source", new string[] { MatrixDataSection })]
        public string ReportId
        {
            get { return reportId; }
            set
            {
                // Equal values return early, so re-assigning the same report raises no ReportId
                // notification.
                if (reportId == value)
                    return;
                reportId = value;
                OnPropertyChanged("ReportId");
            }
        }

        [WritableValue]
        [PropertyClassification(1, "Keep Search Open", new string[] { "Behavior" })]
        public bool KeepSearchOpen
        {
            get { return keepSearchOpen; }
            set
            {
                // No equality check here: every assignment raises KeepSearchOpen, even when the
                // value is unchanged.
                keepSearchOpen = value;
                OnPropertyChanged("KeepSearchOpen");
            }
        }

        [PropertyClassification(2, "Show Header", new string[] { "Behavior" })]
        [WritableValue]
        public bool ShowSilverpartHeader
        {
            get { return showSilverpartHeader; }
            set
            {
                showSilverpartHeader = value;
                OnPropertyChanged("ShowSilverpartHeader");
            }
        }

        /// <summary>
        /// Has no WritableValue attribute; Save writes it and Read restores it under the
        /// _dataDrillView key.
        /// </summary>
        [PropertyClassification(3, "Data Drill View", new string[] { "Behavior" })]
        public ReportViewer.DataDrillView DataDrillView
        {
            get { return dataDrillView; }
            set
            {
                dataDrillView = value;
                OnPropertyChanged("DataDrillView");
            }
        }

        [WritableValue]
        [PropertyClassification(10, "Column Size Mode", new string[] { "Matrix Display Settings" })]
        public Decisions.Silverlight.UI.Controls.Matrix.MatrixCellSizeMode ColumnSizeMode
        {
            get
            {
                return columnSizeMode;
            }
            set
            {
                if (columnSizeMode == value)
                    return;
                columnSizeMode = value;
                OnPropertyChanged("ColumnSizeMode");
            }
        }

        /// <summary>
        /// Visibility is tied to ColumnSizeMode compared with UseMinimum. The row and item settings
        /// below follow the same pattern with their own size-mode properties.
        /// </summary>
        [PropertyHiddenByValue("ColumnSizeMode", Decisions.Silverlight.UI.Controls.Matrix.MatrixCellSizeMode.UseMinimum, false)]
        [WritableValue]
        [PropertyClassification(11, "Minimum Column Width", new string[] { "Matrix Display Settings" })]
        public double MinimumColumnWidth
        {
            get
            {
                return minimumColumnWidth;
            }
            set
            {
                if (minimumColumnWidth == value)
                    return;
                minimumColumnWidth = value;
                OnPropertyChanged("MinimumColumnWidth");
            }
        }

        [WritableValue]
        [PropertyClassification(12, "Column Width", new string[] { "Matrix Display Settings" })]
        [PropertyHiddenByValue("ColumnSizeMode", Decisions.Silverlight.UI.Controls.Matrix.MatrixCellSizeMode.UseValue, false)]
        public double ColumnDesiredWidth
        {
            get
            {
                return columnDesiredWidth;
            }
            set
            {
                if (columnDesiredWidth == value)
                    return;
                columnDesiredWidth = value;
                OnPropertyChanged("ColumnDesiredWidth");
            }
        }

        [PropertyClassification(13, "Row Size Mode", new string[] { "Matrix Display Settings" })]
        [WritableValue]
        public Decisions.Silverlight.UI.Controls.Matrix.MatrixCellSizeMode RowSizeMode
        {
            get
            {
                return rowSizeMode;
            }
            set
            {
                if (rowSizeMode == value)
                    return;
                rowSizeMode = value;
                OnPropertyChanged("RowSizeMode");
            }
        }

        [PropertyHiddenByValue("RowSizeMode", Decisions.Silverlight.UI.Controls.Matrix.MatrixCellSizeMode.UseMinimum, false)]
        [WritableValue]
        [PropertyClassification(14, "Minimum Row Height", new string[] { "Matrix Display Settings" })]
        public double MinimumRowHeight
        {
            get
            {
                return minimumRowHeight;
            }
            set
            {
                if (minimumRowHeight == value)
                    return;
                minimumRowHeight = value;
                OnPropertyChanged("MinimumRowHeight");
            }
        }

        [WritableValue]
        [PropertyClassification(15, "Row Height", new string[] { "Matrix Display Settings" })]
        [PropertyHiddenByValue("RowSizeMode", Decisions.Silverlight.UI.Controls.Matrix.MatrixCellSizeMode.UseValue, false)]
        public double RowDesiredHeight
        {
            get
            {
                return rowDesiredHeight;
            }
            set
            {
                if (rowDesiredHeight == value)
                    return;
                rowDesiredHeight = value;
                OnPropertyChanged("RowDesiredHeight");
            }
        }

        [PropertyClassification(16, "Item Size Mode", new string[] { "Matrix Display Settings" })]
        [WritableValue]
        public Decisions.Silverlight.UI.Controls.Matrix.MatrixCellSizeMode ItemSizeMode
        {
            get
            {
                return itemSizeMode;
            }
            set
            {
                if (itemSizeMode == value)
                    return;
                itemSizeMode = value;
                OnPropertyChanged("ItemSizeMode");
            }
        }

        [PropertyClassification(17, "Item Width", new string[] { "Matrix Display Settings" })]
        [PropertyHiddenByValue("ItemSizeMode", Decisions.Silverlight.UI.Controls.Matrix.MatrixCellSizeMode.UseValue, false)]
        [WritableValue]
        public double ItemWidth
        {
            get
            {
                return itemWidth;
            }
            set
            {
                if (itemWidth == value)
                    return;
                itemWidth = value;
                OnPropertyChanged("ItemWidth");
            }
        }

        [PropertyHiddenByValue("ItemSizeMode", Decisions.Silverlight.UI.Controls.Matrix.MatrixCellSizeMode.UseValue, false)]
        [WritableValue]
        [PropertyClassification(18, "Item Height", new string[] { "Matrix Display Settings" })]
        public double ItemHeight
        {
            get
            {
                return itemHeight;
            }
            set
            {
                if (itemHeight == value)
                    return;
                itemHeight = value;
                OnPropertyChanged("ItemHeight");
            }
        }

        /// <summary>
        /// Lacks WritableValue; Read and Save carry it under the _itemsAcrossIntersection key.
        /// </summary>
        [PropertyClassification(19, "Items Across Intersection", new string[] { "Matrix Display Settings" })]
        public int ItemsAcrossIntersection
        {
            get
            {
                return itemsAcrossIntersection;
            }
            set
            {
                // The equality check runs before clamping, so it compares the raw input. Assigning
                // -3 while the value is 1 passes this check, then stores 1 and raises a
                // notification.
                if (itemsAcrossIntersection == value)
                    return;
                // Negative input becomes 1, while zero is accepted as given. For example, -5
                // stores 1, 0 stores 0 and 4 stores 4.
                if (value < 0)
                    value = 1;
                itemsAcrossIntersection = value;
                OnPropertyChanged("ItemsAcrossIntersection");
            }
        }

        [PropertyClassification(20, "Show Configuration", new string[] { "Matrix Display Settings" })]
        [WritableValue]
        public bool ShowConfiguration
        {
            get
            {
                return showConfiguration;
            }
            set
            {
                if (showConfiguration == value)
                    return;
                showConfiguration = value;
                OnPropertyChanged("ShowConfiguration");
            }
        }

        [WritableValue]
        [PropertyClassification(21, "Allow Customization", new string[] { "Matrix Display Settings" })]
        public bool AllowCustomization
        {
            get
            {
                return allowCustomization;
            }
            set
            {
                if (allowCustomization == value)
                    return;
                allowCustomization = value;
                OnPropertyChanged("AllowCustomization");
            }
        }

        /// <summary>
        /// Marked WritableValue and also written explicitly by Save under the key ShowFiltersMode.
        /// </summary>
        [WritableValue]
        [PropertyClassification(22, "Show Filters Mode", new string[] { "Matrix Display Settings" })]
        public ReportViewer.ShowFiltersMode ShowFiltersMode
        {
            get { return showFiltersMode; }
            set
            {
                showFiltersMode = value;
                OnPropertyChanged("ShowFiltersMode");
            }
        }

        #region Refresh Settings
        /// <summary>
        /// Computed from the four refresh-on-change flags with no backing field; it drives the
        /// visibility of IntervalBetweenEvents through that property's PropertyHiddenByValue
        /// attribute.
        /// </summary>
        [PropertyHidden]
        public bool ConfigureMinRefreshInterval
        {
            get
            {
                if (RefreshOnAnyFolderChange || RefreshOnContainedEntityChange || RefreshOnCurrentFolderChange)
                {
                    return true;
                }

                // Reached only when the other three flags are false, so the result equals
                // RefreshOnTreeChange. For example, all four false gives false, and only tree
                // change true gives true.
                return RefreshOnTreeChange ? true : false;
            }
        }

        [PropertyClassification(1, "Auto Refresh", new string[] { "Refresh Settings" })]
        [WritableValue]
        public bool AutoRefresh
        {
            get { return autoRefresh; }
            set
            {
                autoRefresh = value;
                OnPropertyChanged("AutoRefresh");
            }
        }

        [WritableValue]
        [PropertyHiddenByValue("AutoRefresh", false, true)]
        [PropertyClassification(2, "Refresh Time", new string[] { "Refresh Settings" })]
        public TimeSpan AutoRefreshInterval
        {
            get { return autoRefreshInterval; }
            set
            {
                autoRefreshInterval = value;
                OnPropertyChanged("AutoRefreshInterval");
            }
        }

        [PropertyClassification(3, "On Any Folder Change", new string[] { "Refresh Settings" })]
        [WritableValue]
        public bool RefreshOnAnyFolderChange
        {
            get { return refreshOnAnyFolderChange; }
            set
            {
                if (refreshOnAnyFolderChange != value)
                {
                    refreshOnAnyFolderChange = value;
                    OnPropertyChanged("RefreshOnAnyFolderChange");
                    // The computed flag is announced as well, since its value may change with this
                    // one and it has no setter to report the change itself. The next three setters
                    // do the same.
                    OnPropertyChanged("ConfigureMinRefreshInterval");
                }
            }
        }

        [PropertyClassification(4, "On Contained Entity Change", new string[] { "Refresh Settings" })]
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

        [PropertyClassification(5, "On Current Folder Change", new string[] { "Refresh Settings" })]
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

        [PropertyClassification(6, "On Tree Change", new string[] { "Refresh Settings" })]
        [WritableValue]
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

        /// <summary>
        /// Has no WritableValue and is persisted by Read and Save under the _intervalBetweenEvents
        /// key.
        /// </summary>
        [PropertyHiddenByValue("ConfigureMinRefreshInterval", true, false)]
        [PropertyClassification(7, "Minimum Refresh Interval", new string[] { "Refresh Settings" })]
        public TimeSpan IntervalBetweenEvents
        {
            get { return intervalBetweenEvents; }
            set
            {
                intervalBetweenEvents = value;
                OnPropertyChanged("IntervalBetweenEvents");
            }
        }

        /// <summary>
        /// Also lacks WritableValue; Read and Save carry it under the _refreshReportByFolder key.
        /// </summary>
        [PropertyClassification(8, "Report Update For Folder", new string[] { "Refresh Settings" })]
        public bool RefreshReportByFolder
        {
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
        /// RefreshReportByFolderAndKey and RefreshReportByKey can both be true at once; nothing
        /// here makes them exclusive.
        /// </summary>
        [PropertyClassification(9, "Report Key Update For Folder", new string[] { "Refresh Settings" })]
        [WritableValue]
        public bool RefreshReportByFolderAndKey
        {
            get { return refreshReportByFolderAndKey; }
            set
            {
                if (refreshReportByFolderAndKey != value)
                {
                    refreshReportByFolderAndKey = value;
                    OnPropertyChanged("RefreshReportByFolderAndKey");
                    // EditReportKeys is computed from this flag and RefreshReportByKey, so its
                    // notification is raised here and in that setter.
                    OnPropertyChanged("EditReportKeys");
                }
            }
        }

        [PropertyClassification(10, "Report Key Update", new string[] { "Refresh Settings" })]
        [WritableValue]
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
            get
            {
                // True when either key-based refresh flag is set; it controls whether
                // RefreshReportKeys is shown.
                return RefreshReportByFolderAndKey || RefreshReportByKey;
            }
        }

        [WritableValue]
        [PropertyHiddenByValue("EditReportKeys", true, false)]
        [PropertyClassification(11, "Report Keys", new string[] { "Refresh Settings" })]
        public string[] RefreshReportKeys
        { 
            get{ return refreshReportKeys;} 
            set
            {
                // The array reference is stored as given, null included, with no equality check.
                refreshReportKeys = value;
                OnPropertyChanged("RefreshReportKeys");
            }
        }
        #endregion

        /// <summary>
        /// Calls the base first, then restores the explicitly saved values. A missing key falls
        /// back to a default, so streams without these keys still load. Fields are assigned
        /// directly and raise no notifications, except ItemsAcrossIntersection, which goes through
        /// its setter.
        /// </summary>
        void IWritable.Read(ReadStream stream)
        {
            base.Read(stream);

            // A missing ShowFiltersMode key yields InlineStartOpen rather than keeping the current
            // field value.
            if (stream.ContainsValue("ShowFiltersMode"))
                showFiltersMode = stream.GetValue<ReportViewer.ShowFiltersMode>("ShowFiltersMode");
            else
                showFiltersMode = ReportViewer.ShowFiltersMode.InlineStartOpen;
            if (stream.ContainsValue("_dataDrillView"))
                dataDrillView = stream.GetValue<ReportViewer.DataDrillView>("_dataDrillView");
            else
                dataDrillView = Welnotec.Components.Page.ReportViewer.DataDrillView.Grid;
            // Without this key the current field value is kept, which for a new instance is the
            // five-second initializer. The same holds for _refreshReportByFolder and its true
            // initializer.
            if (stream.ContainsValue("_intervalBetweenEvents"))
                intervalBetweenEvents = stream.GetValue<TimeSpan>("_intervalBetweenEvents");
            if (stream.ContainsValue("_refreshReportByFolder"))
                refreshReportByFolder = stream.GetValue<bool>("_refreshReportByFolder");
            // Goes through the property setter, so a stored negative count becomes 1 and a
            // notification fires if the value changed. A missing key sets 1 through the same
            // setter.
            if (stream.ContainsValue("_itemsAcrossIntersection"))
                this.ItemsAcrossIntersection = stream.GetValue<int>("_itemsAcrossIntersection");
            else
                ItemsAcrossIntersection = 1;
        }
        /// <summary>
        /// Save writes under exactly the keys Read looks for; renaming a key on only one side would
        /// make Read fall back to its default.
        /// </summary>
        void IWritable.Save(WriteStream stream)
        {
            base.Save(stream);

            stream.Add("ShowFiltersMode", showFiltersMode);
            stream.Add("_dataDrillView", dataDrillView);
            stream.Add("_intervalBetweenEvents", intervalBetweenEvents);
            stream.Add("_refreshReportByFolder", refreshReportByFolder);
            // Read through the property, whose getter returns the field unchanged.
            stream.Add("_itemsAcrossIntersection", this.ItemsAcrossIntersection);
        }
    }
}
