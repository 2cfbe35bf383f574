/*
 * Defines a page part that draws a chart from a report or matrix source, together with the
 * settings a designer edits and the values stored with the page. Choosing a ChartSource in the
 * picker drives everything else: its setter copies the report id and series list into separately
 * stored properties, resets the selection when the source object changes, and picks a default
 * series. Series and AvailableSeries are mirrored into the lazily created ChartInfo, which also
 * holds the matrix flag that Mode reads. DataDrillView, IntervalBetweenEvents and
 * RefreshReportByFolder lack WritableValue and are written and read by hand in Save and Read under
 * their own keys.
 */
using System;
using System.Linq;
using System.Windows;
using Decisions.Composition.WebApi;
using Decisions.Silverlight.UI.CalcutronApi.BuildPages;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.Properties.Attributes.UserRoles;
using TorveNor.Design.Report.SubcalcFields;
using TorveNor.ServiceLayer;
using TorveNor.Utilities.Diagnostics;
using TorveNor.Design.UITypeEditors.Attributes;
using TorveNor.Design;
using Welnotec.Components.Page.ReportViewer;
using TorveNor.Drawing;
using TorveNor.Design.Report;
using Decisions.Silverlight.UI.Plugins.Entities;
using Decisions.Silverlight.UI.Enums.Main;
using Decisions.Silverlight.UI.Plugins.SilverObject;
using Decisions.Silverlight.UI.CalcutronApi.BuildPages.ComponentExperts;
using TorveNor.Design.Properties.Attributes.EditorAttributes;
using TorveNor.Design.UITypeEditors;
using TorveNor.Design.Report.Experts;

namespace Welnotec.Components.Page.Charts
{
    public class ChartPart : Decisions.Silverlight.UI.Controls.SilverPart, IWritable
    {
        #region Fields
        public const string ChartDataCategory = "Chart Data";

        public const string ChartSettingsCategory = "Chart Settings";

        /// <summary>
        /// Starts as an empty source rather than null, so ChartSource returns an object before any
        /// source is picked; this initializer bypasses the setter, so ReportId and both series
        /// arrays stay unset.
        /// </summary>
        private ChartDataSource chartSource = new ChartDataSource();
        private SubCalcFieldDefinition[] availableSeries;
        private SubCalcFieldDefinition[] series;
        /// <summary>
        /// By default only a change in the current folder triggers a refresh, so
        /// ConfigureMinRefreshInterval starts true.
        /// </summary>
        private bool refreshOnCurrentFolderChange = true;
        private bool refreshOnAnyFolderChange = false;
        private bool refreshOnContainedEntityChange = false;
        private bool showBusyIndicator = true;
        private string busyIndicatorText = "Loading...";

        /// <summary>
        /// Backstore for <see cref="DataDrillView"/>
        /// </summary>
        private DataDrillView dataDrillView;

        private ChartInfo chartInfo;
        private bool autoRefresh;
        /// <summary>
        /// AutoRefresh starts false and the interval starts at TimeSpan.Zero until set.
        /// </summary>
        private TimeSpan autoRefreshInterval;

        private bool refreshReportByFolder = true;
        /// <summary>
        /// Five seconds unless a stored value replaces it in Read.
        /// </summary>
        private TimeSpan intervalBetweenEvents = TimeSpan.FromSeconds(5);
        #endregion
        #region Public Properties

        /// <summary>
        /// Data about what happens when a user clicks on the chart's data
        /// </summary>
        [PropertyClassification(0, "Data Drill View", "Behavior")]
        public DataDrillView DataDrillView { get => dataDrillView; set { dataDrillView = value; OnPropertyChanged(nameof(DataDrillView)); } }

        [WritableValue]
        [PropertyClassification(0, "Mode", ChartDataCategory)]
        public ChartDataSourceMode Mode
        {
            // No backing field: the mode is derived from ChartInfo.UseMatrixAsSource, so replacing
            // ChartInfo can change it.
            get => ChartInfo.UseMatrixAsSource ? ChartDataSourceMode.Matrix : ChartDataSourceMode.Report;
            set
            {
                // Nothing happens when the mode is unchanged, so setting the same mode keeps the
                // current source and series.
                var original = ChartInfo.UseMatrixAsSource ? ChartDataSourceMode.Matrix : ChartDataSourceMode.Report;
                if (original != value)
                {
                    // since mode is changing, totally reset the source
                    ChartInfo.UseMatrixAsSource = value == ChartDataSourceMode.Matrix;
                    // The new source is a different object, so the ChartSource setter empties
                    // AvailableSeries and Series and sets ReportId to null; because its Series
                    // array is empty, no default series is selected.
                    this.ChartSource = new ChartDataSource
                    {
                        ReportId = null,
                        Series = new SubCalcFieldDefinition[0],
                        Mode = value,
                    };
                }
            }
        }

        [PropertyClassification(1, "Source", ChartDataCategory)]
        [ChartSourcePickerEditor]
        public ChartDataSource ChartSource
        {
            get
            {
                return chartSource;
            }
            set
            {
                // Reference comparison: assigning the same instance again skips the reset, keeps
                // the current selection and only re-copies its values.
                if (chartSource != value)
                {
                    // since the object backing the source has changed,
                    // reset the series to empty
                    this.AvailableSeries = new SubCalcFieldDefinition[0];
                    this.Series = new SubCalcFieldDefinition[0];
                }
                chartSource = value;

                // extract the props directly from the backing store
                // we don't want to write the editor class itself to the data, 
                // we want to write the props  in the storage schema
                if (chartSource != null)
                {
                    this.ReportId = chartSource.ReportId;
                    if (chartSource.Series != null)
                    {
                        // If the source's Series is null this line is not reached, and
                        // AvailableSeries keeps what it had, which is the empty array when the
                        // source object was just replaced.
                        this.AvailableSeries = chartSource.Series;
                        // if there are available series and no series are selected,
                        // immediately choose the overridden default series (or just the first)
                        if (AvailableSeries.Length > 0 && (this.Series == null || this.Series.Length == 0))
                        {
                            // Example: available [A with OutputName "Sales", B with "Cost"] and
                            // DefaultSeries "Cost" gives Series = [B]; with DefaultSeries null or
                            // "Profit" no output name matches and Series = [A]. Null entries are
                            // skipped when matching.
                            var defaultSeries = AvailableSeries.FirstOrDefault(s => s != null && s.OutputName == chartSource.DefaultSeries);
                            this.Series = new SubCalcFieldDefinition[] { defaultSeries == null ? this.AvailableSeries[0] : defaultSeries };
                        }
                    }
                }
                else
                {
                    // A null source clears ReportId and the available list; Series is emptied only
                    // if the previous source was a different object, otherwise it stays as it was.
                    this.ReportId = null;
                    this.AvailableSeries = new SubCalcFieldDefinition[] { };
                }
                OnPropertyChanged(nameof(ChartSource));
                // HasDataSource is notified by name because the Series property's visibility
                // attribute is keyed to it.
                OnPropertyChanged("HasDataSource");
                OnPropertyChanged(nameof(Series));
            }
        }
        [PropertyHiddenByValue("HasDataSource", false)]
        [PropertyClassification(2, "Chart Series", ChartDataCategory)]
        [ChartSeriesEditor(ChartInfoPropertyName = nameof(ChartInfo))]
        [WritableValue]
        public SubCalcFieldDefinition[] Series
        {
            get
            {
                return series;
            }
            set
            {
                // Each assignment writes both the field and ChartInfo.FieldsDefinition, so both
                // hold the same array; the ChartInfo getter guarantees there is an object to write
                // into.
                ChartInfo.FieldsDefinition = series = value;
                OnPropertyChanged(nameof(Series));
            }
        }

        [PropertyHidden]
        [WritableValue]
        public SubCalcFieldDefinition[] AvailableSeries
        {
            get
            {
                return availableSeries;
            }
            set
            {
                // Mirrored the same way into ChartInfo.AvailableSeries; the full list from the
                // source is kept apart from the chosen Series.
                ChartInfo.AvailableSeries = availableSeries = value;
                OnPropertyChanged(nameof(AvailableSeries));
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification; it is filled from ChartSource so the
        /// report id is stored with the page.
        /// </summary>
        [PropertyHidden]
        [WritableValue]
        public string ReportId { get; set; }

        [WritableValue]
        [PropertyClassification(ChartSettingsCategory)]
        [EmbeddedEditor(HideTopCategory = true)]
        public ChartInfo ChartInfo
        {
            get
            {
                // Created on first access, so Mode, Series and AvailableSeries never see a null
                // ChartInfo; assigning null through the setter just means a new empty one is made
                // on the next read.
                if (chartInfo == null)
                {
                    chartInfo = new ChartInfo();
                }
                return chartInfo;
            }
            set
            {
                // Only the reference is swapped and notifications raised; the series fields held
                // by this part are not copied into the new object, so the two can differ until
                // Series or AvailableSeries is set again.
                chartInfo = value;
                OnPropertyChanged(nameof(ChartInfo));
                OnPropertyChanged(nameof(AvailableSeries));
                OnPropertyChanged(nameof(Series));
            }
        }

        [PropertyClassification(20, "Show loading indicator", ChartSettingsCategory)]
        [WritableValue]
        public bool ShowBusyIndicator
        {
            get { return showBusyIndicator; }
            set { showBusyIndicator = value; OnPropertyChanged(nameof(ShowBusyIndicator)); }
        }

        [PropertyClassification(21, "Loading indicator text", ChartSettingsCategory)]
        [PropertyHiddenByValue(nameof(ShowBusyIndicator), false)]
        [WritableValue]
        public string BusyIndicatorText
        {
            get { return busyIndicatorText; }
            set { busyIndicatorText = value; OnPropertyChanged(nameof(BusyIndicatorText)); }
        }

        #region Refresh
        [WritableValue]
        [PropertyClassification(22, "Auto Refresh", "Refresh Settings")]
        public bool AutoRefresh
        {
            get { return autoRefresh; }
            set { autoRefresh = value; OnPropertyChanged(nameof(AutoRefresh)); }
        }

        [WritableValue]
        [PropertyClassification(23, "Refresh Time", "Refresh Settings")]
        [PropertyHiddenByValue(nameof(AutoRefresh), false)]
        public TimeSpan AutoRefreshInterval
        {
            get { return autoRefreshInterval; }
            set { autoRefreshInterval = value; OnPropertyChanged(nameof(AutoRefreshInterval)); }
        }

        [WritableValue]
        [PropertyClassification(24, "Refresh on Current Folder Change", "Refresh Settings")]
        public bool RefreshOnCurrentFolderChange
        {
            get { return refreshOnCurrentFolderChange; }
            set { refreshOnCurrentFolderChange = value; OnPropertyChanged(nameof(RefreshOnCurrentFolderChange)); }
        }

        [WritableValue]
        [PropertyClassification(25, "Refresh on Any Folder Change", "Refresh Settings")]
        public bool RefreshOnAnyFolderChange
        {
            get { return refreshOnAnyFolderChange; }
            set { refreshOnAnyFolderChange = value; OnPropertyChanged(nameof(RefreshOnAnyFolderChange)); }
        }

        [WritableValue]
        [PropertyClassification(26, "Refresh on Contained Entity Change", "Refresh Settings")]
        public bool RefreshOnContainedEntityChange
        {
            get { return refreshOnContainedEntityChange; }
            set { refreshOnContainedEntityChange = value; OnPropertyChanged(nameof(RefreshOnContainedEntityChange)); }
        }

        [PropertyHidden]
        public bool ConfigureMinRefreshInterval
        {
            get
            {
                // True when any of the three folder or entity refresh triggers is on, and drives
                // whether IntervalBetweenEvents is shown.
                return RefreshOnAnyFolderChange ||
                    RefreshOnContainedEntityChange ||
                    RefreshOnCurrentFolderChange;
            }
        }

        [PropertyHiddenByValue(nameof(ConfigureMinRefreshInterval), true, false)]
        [PropertyClassification(27, "Minimum Refresh Interval", "Refresh Settings")]
        public TimeSpan IntervalBetweenEvents
        {
            // Not marked WritableValue; stored through Save and Read under
            // "_intervalBetweenEvents".
            get { return intervalBetweenEvents; }
            set { intervalBetweenEvents = value; OnPropertyChanged(nameof(IntervalBetweenEvents)); }
        }

        private bool refreshReportByFolderAndKey;
        private bool refreshReportByKey;
        private string[] refreshReportKeys;

        [PropertyClassification(28, "Report Update For Folder", "Refresh Settings")]
        public bool RefreshReportByFolder
        {
            get { return refreshReportByFolder; }
            set
            {
                // Notifies only on a real change; like IntervalBetweenEvents it is stored by Save
                // and Read rather than by attribute.
                if (refreshReportByFolder != value)
                {
                    refreshReportByFolder = value;
                    OnPropertyChanged(nameof(RefreshReportByFolder));
                }
            }
        }

        [WritableValue]
        [PropertyClassification(29, "Report Key Update For Folder", "Refresh Settings")]
        public bool RefreshReportByFolderAndKey
        {
            get { return refreshReportByFolderAndKey; }
            set
            {
                if (this.refreshReportByFolderAndKey != value)
                {
                    this.refreshReportByFolderAndKey = value;
                    this.OnPropertyChanged(nameof(this.RefreshReportByFolderAndKey));
                    // EditReportKeys is derived from this flag and RefreshReportByKey and controls
                    // whether RefreshReportKeys is shown, so it is notified too.
                    this.OnPropertyChanged(nameof(this.EditReportKeys));
                }
            }
        }

        [WritableValue]
        [PropertyClassification(30,"Report Key Update","Refresh Settings")]
        public bool RefreshReportByKey
        {
            get { return refreshReportByKey; }
            set
            {
                if (this.refreshReportByKey != value)
                {
                    this.refreshReportByKey = value;
                    this.OnPropertyChanged(nameof(this.RefreshReportByKey));
                    // Same EditReportKeys notification as RefreshReportByFolderAndKey, since
                    // either flag turns key editing on.
                    this.OnPropertyChanged(nameof(this.EditReportKeys));
                }
            }
        }

        [PropertyHidden]
        public bool EditReportKeys
        {
            get
            {
                // Example: folder-and-key false and key true gives true; both false gives false
                // and hides the key list.
                return this.RefreshReportByFolderAndKey || this.RefreshReportByKey;
            }
        }


        [WritableValue]
        [PropertyClassification(31, "Report Keys", "Refresh Settings")]
        [PropertyHiddenByValue(nameof(EditReportKeys), true,false)]
        public string[] RefreshReportKeys
        {
            get { return refreshReportKeys; }
            set
            {
                refreshReportKeys = value;
                OnPropertyChanged(nameof(this.RefreshReportKeys));
            }
        }
        #endregion
        #endregion

        #region Methods
        /// <summary>
        /// Base state is read first, then the three hand-stored values; a stream without
        /// "_dataDrillView" resets the view to Grid, while missing interval or folder-refresh keys
        /// leave the field defaults in place. Fields are set directly, so no change notifications
        /// fire while loading.
        /// </summary>
        void IWritable.Read(ReadStream stream)
        {
            base.Read(stream);
            if (stream.ContainsValue("_dataDrillView"))
                dataDrillView = stream.GetValue<DataDrillView>("_dataDrillView");
            else
                dataDrillView = DataDrillView.Grid;

            if (stream.ContainsValue("_intervalBetweenEvents"))
                intervalBetweenEvents = stream.GetValue<TimeSpan>("_intervalBetweenEvents");
            if (stream.ContainsValue("_refreshReportByFolder"))
                refreshReportByFolder = stream.GetValue<bool>("_refreshReportByFolder");
        }
        /// <summary>
        /// Writes the base state first and then the three values that lack WritableValue, under the
        /// same keys Read looks for.
        /// </summary>
        void IWritable.Save(WriteStream stream)
        {
            base.Save(stream);
            stream.Add("_dataDrillView", dataDrillView);
            stream.Add("_intervalBetweenEvents", intervalBetweenEvents);
            stream.Add("_refreshReportByFolder", refreshReportByFolder);
        }
        #endregion
    }
}
