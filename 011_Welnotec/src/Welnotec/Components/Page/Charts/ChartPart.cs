/*
 * A page chart part that keeps its data source, series selection and chart settings in step with
 * an embedded ChartInfo. The Series and AvailableSeries setters write straight through to
 * ChartInfo, and Mode is read from and written to ChartInfo.UseMatrixAsSource, so ChartInfo is the
 * only place the mode is held. Assigning a new ChartSource clears the series, copies the source's
 * report id and picks a default series. Most settings persist through WritableValue, while the
 * drill view, minimum refresh interval and folder refresh flag are written and read by hand in
 * Save and Read. Export and GetElementUsages turn the current state into a printable chart and a
 * report link.
 */
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Page;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.Report;
using TorveNor.Design.Report.SubcalcFields;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.Utilities;
using Welnotec.Components.Page.ReportViewer;
using System.Linq;
using System;

using Welnotec.Components.Page.Charts;

namespace Welnotec.Components.Page.Charts
{
    public class ChartPart : SilverPart, IWritable, IPrintExport, IElementLinkProvider
    {
        /// <summary>
        /// Category names shared by the PropertyClassification attributes below, so data properties
        /// and settings properties group together.
        /// </summary>
        public const string ChartDataCategory = "Chart Data";
        public const string ChartSettingsCategory = "Chart Settings";

        /// <summary>
        /// Not marked WritableValue; its value is saved and restored by hand under "_dataDrillView"
        /// in Save and Read.
        /// </summary>
        [PropertyClassification(0, "Data Drill View", new string[] { "Behavior" })]
        public DataDrillView DataDrillView { get { return _dataDrillView; } set { _dataDrillView = value; this.OnPropertyChanged("DataDrillView"); } }

        [PropertyClassification(0, "Mode", new string[] { ChartDataCategory })]
        [WritableValue]
        public ChartDataSourceMode Mode
        {
            get
            {
                return this.ChartInfo.UseMatrixAsSource ? ChartDataSourceMode.Matrix : ChartDataSourceMode.Report;
            }
            set
            {
                ChartDataSourceMode currentMode = this.ChartInfo.UseMatrixAsSource ? ChartDataSourceMode.Matrix : ChartDataSourceMode.Report;
                // Assigning the current mode does nothing. Switching from Report to Matrix sets
                // UseMatrixAsSource to true and installs an empty source with no report and no
                // series. The ChartSource setter then clears Series, AvailableSeries and ReportId.
                if (currentMode != value)
                {
                    this.ChartInfo.UseMatrixAsSource = value == ChartDataSourceMode.Matrix;
                    this.ChartSource = new ChartDataSource()
                    {
                        ReportId = null,
                        Series = new SubCalcFieldDefinition[0],
                        Mode = value
                    };
                }
            }
        }

        [PropertyClassification(1, "Source", new string[] { ChartDataCategory })]
        [ChartSourcePickerEditor]
        public ChartDataSource ChartSource
        {
            get
            {
                return this.chartSource;
            }
            set
            {
                // The comparison is by reference, so reassigning the same source instance keeps
                // the current series selection.
                if (this.chartSource != value)
                {
                    // force the reselection of somewhat random default series when a new source is applied
                    this.AvailableSeries = new SubCalcFieldDefinition[0];
                    this.Series = new SubCalcFieldDefinition[0];
                }

                this.chartSource = value;
                if (this.chartSource != null)
                {
                    // ReportId follows the source so that Export and the stored ReportId refer to
                    // the chosen report.
                    this.ReportId = this.chartSource.ReportId;
                    // if no series is selected yet, choose the default
                    if (this.chartSource.Series != null)
                    {
                        // When the source's Series array is null, AvailableSeries keeps whatever
                        // the reset above or an earlier assignment left.
                        this.AvailableSeries = this.chartSource.Series;
                        // Example: available series A, B and C with DefaultSeries "B" give Series
                        // = [B]. If no non-null entry has output name B, Series = [A]. A selection
                        // that is already present is kept.
                        if (this.AvailableSeries.Length > 0 && (this.Series == null || this.Series.Length == 0))
                        {
                            var first = this.AvailableSeries.FirstOrDefault(s => s != null && s.OutputName == this.chartSource.DefaultSeries);
                            this.Series = new SubCalcFieldDefinition[] { first == null ? this.AvailableSeries[0] : first };
                        }
                    }
                }
                else
                {
                    // A null source clears the report and the available series. Series is cleared
                    // only by the reference check above, so it stays when the source was already
                    // null.
                    this.ReportId = null;
                    this.AvailableSeries = new SubCalcFieldDefinition[0];
                }
                // HasDataSource is the name that the visibility attribute on Series watches.
                // Series may also have changed above, so all three are announced.
                this.OnPropertyChanged("ChartSource");
                this.OnPropertyChanged("HasDataSource");
                this.OnPropertyChanged("Series");
            }
        }

        [PropertyClassification(2, "Chart Series", new string[] { ChartDataCategory })]
        [PropertyHiddenByValue("HasDataSource", false, true)]
        [ChartSeriesEditor(ChartInfoPropertyName = "ChartInfo")]
        [WritableValue]
        public SubCalcFieldDefinition[] Series
        {
            get
            {
                return this.series;
            }
            set
            {
                // The same array is stored in the field and in ChartInfo.FieldsDefinition. Both
                // share one reference, so edits to its elements show in both.
                this.ChartInfo.FieldsDefinition = this.series = value;
                this.OnPropertyChanged("Series");
            }
        }

        [WritableValue]
        [PropertyHidden]
        public SubCalcFieldDefinition[] AvailableSeries
        {
            get
            {
                return this.availableSeries;
            }
            set
            {
                // Shares one array with ChartInfo.AvailableSeries, as Series does with
                // FieldsDefinition.
                this.ChartInfo.AvailableSeries = this.availableSeries = value;
                this.OnPropertyChanged("AvailableSeries");
            }
        }

        [WritableValue]
        [PropertyHidden]
        public string ReportId { get; set; }

        [WritableValue]
        [PropertyClassification(ChartSettingsCategory)]
        [EmbeddedEditor(HideTopCategory = true)]
        public ChartInfo ChartInfo
        {
            get
            {
                // Created on first read, so the getter never returns null. Mode, Series and
                // AvailableSeries use it without checks.
                if (this.chartInfo == null)
                    this.chartInfo = new ChartInfo();
                return this.chartInfo;
            }
            set
            {
                // A null assigned here is replaced by a fresh ChartInfo on the next read. The
                // part's own series fields are not written into the new instance.
                this.chartInfo = value;
                this.OnPropertyChanged("ChartInfo");
                this.OnPropertyChanged("AvailableSeries");
                this.OnPropertyChanged("Series");
            }
        }

        [PropertyClassification(20, "Show loading indicator", new string[] { ChartSettingsCategory })]
        [WritableValue]
        public bool ShowBusyIndicator { get { return _showBusyIndicator; } set { _showBusyIndicator = value; OnPropertyChanged("ShowBusyIndicator"); } }

        [PropertyClassification(21, "Loading indicator text", new string[] { ChartSettingsCategory })]
        [WritableValue]
        [PropertyHiddenByValue("ShowBusyIndicator", false, true)]
        public string BusyIndicatorText { get { return _busyIndicatorText; } set { _busyIndicatorText = value; OnPropertyChanged("BusyIndicatorText"); } }


        [PropertyClassification(22, "Auto Refresh", new string[] { "Refresh Settings" })]
        [WritableValue]
        public bool AutoRefresh { get { return autoRefresh; } set { autoRefresh = value; OnPropertyChanged("AutoRefresh"); } }

        [PropertyClassification(23, "Refresh Time", new string[] { "Refresh Settings" })]
        [PropertyHiddenByValue("AutoRefresh", false, true)]
        [WritableValue]
        public TimeSpan AutoRefreshInterval { get { return autoRefreshInterval; } set { autoRefreshInterval = value; OnPropertyChanged("AutoRefreshInterval"); } }


        [WritableValue]
        [PropertyClassification(24, "Refresh on Current Folder Change", new string[] { "Refresh Settings" })]
        public bool RefreshOnCurrentFolderChange { get { return refreshOnCurrentFolderChange; } set { refreshOnCurrentFolderChange = value; OnPropertyChanged("RefreshOnCurrentFolderChange"); } }

        [WritableValue]
        [PropertyClassification(25, "Refresh on Any Folder Change", new string[] { "Refresh Settings" })]
        public bool RefreshOnAnyFolderChange { get { return refreshOnAnyFolderChange; } set { refreshOnAnyFolderChange = value; OnPropertyChanged("RefreshOnAnyFolderChange"); } }

        [WritableValue]
        [PropertyClassification(26, "Refresh on Contained Entity Change", new string[] { "Refresh Settings" })]
        public bool RefreshOnContainedEntityChange { get { return refreshOnContainedEntityChange; } set { refreshOnContainedEntityChange = value; OnPropertyChanged("RefreshOnContainedEntityChange"); } }

        [PropertyHidden]
        public Boolean ConfigureMinRefreshInterval
        {
            get
            {
                return RefreshOnAnyFolderChange || RefreshOnContainedEntityChange || RefreshOnCurrentFolderChange;
            }
        }

        [PropertyClassification(27, "Minimum Refresh Interval", new string[] { "Refresh Settings" })]
        [PropertyHiddenByValue("ConfigureMinRefreshInterval", true, false)]
        public TimeSpan IntervalBetweenEvents { get { return intervalBetweenEvents; } set { intervalBetweenEvents = value; OnPropertyChanged("IntervalBetweenEvents"); } }

        [PropertyClassification(28, "Report Update For Folder", new string[] { "Refresh Settings" })]
        public Boolean RefreshReportByFolder
        {
            get
            {
                return refreshReportByFolder;
            }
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
        [PropertyClassification(29, "Report Key Update For Folder", new string[] { "Refresh Settings" })]
        public Boolean RefreshReportByFolderAndKey
        {
            get
            {
                return refreshReportByFolderAndKey;
            }
            set
            {
                if (refreshReportByFolderAndKey != value)
                {
                    refreshReportByFolderAndKey = value;
                    OnPropertyChanged("RefreshReportByFolderAndKey");
                    OnPropertyChanged("EditReportKeys");
                }
            }
        }

        [WritableValue]
        [PropertyClassification(30, "Report Key Update", new string[] { "Refresh Settings" })]
        public Boolean RefreshReportByKey
        {
            get
            {
                return refreshReportByKey;
            }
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
        public Boolean EditReportKeys
        {
            get
            {
                return
                    RefreshReportByFolderAndKey ||
                    RefreshReportByKey;
            }
        }


        [WritableValue]
        [PropertyClassification(31, "Report Keys", new string[] { "Refresh Settings" })]
        [PropertyHiddenByValue("EditReportKeys", true, false)]
        public String[] RefreshReportKeys
        {
            get { return this.refreshReportKeys; }
            set
            {
                this.refreshReportKeys = value;
                this.OnPropertyChanged("RefreshReportKeys");
            }
        }

        SubCalcFieldDefinition[] availableSeries;
        SubCalcFieldDefinition[] series;
        ChartInfo chartInfo;

        Boolean autoRefresh;
        TimeSpan autoRefreshInterval;

        Boolean refreshReportByFolderAndKey;
        Boolean refreshReportByKey;
        String[] refreshReportKeys;

        /// <summary>
        /// By default only the current-folder refresh event is enabled.
        /// </summary>
        Boolean refreshOnCurrentFolderChange = true;
        Boolean refreshOnAnyFolderChange = false;
        Boolean refreshOnContainedEntityChange = false;

        /// <summary>
        /// Grid is also the fallback that Read uses for a stored value outside the enum.
        /// </summary>
        DataDrillView _dataDrillView = DataDrillView.Grid;

        bool _showBusyIndicator = true;
        string _busyIndicatorText = "Loading...";

        Boolean refreshReportByFolder = true;

        TimeSpan intervalBetweenEvents = TimeSpan.FromSeconds(5); // we need a setting to define the time between events to prevent infinite loops. Default of 5 seconds seems like a good place to start
        /// <summary>
        /// Set by the field initializer rather than through the ChartSource setter. A new part
        /// therefore starts with an empty source, and no series are chosen at construction.
        /// </summary>
        ChartDataSource chartSource = new ChartDataSource();
        



        /// <summary>
        /// Base state is read first. Each extra key is optional, and a missing key leaves the field
        /// at its initializer default, so streams without these keys still load.
        /// </summary>
        void IWritable.Read(ReadStream stream)
        {
            base.Read(stream);
            if (stream.ContainsValue("_dataDrillView"))
                _dataDrillView = stream.GetValue<DataDrillView>("_dataDrillView");

            // A stored value that matches no DataDrillView member falls back to Grid.
            if (!Enum.IsDefined(typeof(DataDrillView), _dataDrillView)) { _dataDrillView = DataDrillView.Grid; }



            if (stream.ContainsValue("_intervalBetweenEvents"))
                this.intervalBetweenEvents = stream.GetValue<TimeSpan>("_intervalBetweenEvents"); // setting for minimum refresh interval

            if (stream.ContainsValue("_refreshReportByFolder"))
                this.refreshReportByFolder = stream.GetValue<bool>("_refreshReportByFolder");
        }
        /// <summary>
        /// Writes the same three keys that Read looks for. Renaming a key here without changing
        /// Read would lose the saved value on load.
        /// </summary>
        void IWritable.Save(WriteStream stream)
        {
            base.Save(stream);
            stream.Add("_dataDrillView", _dataDrillView);
            stream.Add("_intervalBetweenEvents", this.intervalBetweenEvents);
            stream.Add("_refreshReportByFolder", this.refreshReportByFolder);
        }
        // implement the default export action for the chart part
        public TorveNor.Design.Page.Layouts.ExportElement Export(PrintExportContext context)
        {
            return new TorveNor.Design.Page.Layouts.ExportChart
            {
                Id = this.ComponentId.ToString(),
                ReportId = this.ReportId,
                FolderId = context.FolderId,
                Chart = this.ChartInfo,
                Width = new TorveNor.Design.Page.Layouts.ExportDimension(TorveNor.Design.Page.Layouts.ExportDimensionType.Pixels, this.RequestedWidth),
                Height = new TorveNor.Design.Page.Layouts.ExportDimension(TorveNor.Design.Page.Layouts.ExportDimensionType.Pixels, this.RequestedHeight)
            };
        }

        /// <summary>
        /// Delegates to the source, which reports its report id as a "Report" usage. No source, or
        /// a blank id, gives null.
        /// </summary>
        public TorveNor.Design.ElementUsageData[] GetElementUsages()
        {
            return this.ChartSource != null ? this.ChartSource.GetElementUsages() : null;
        }
    }
}
