/*
 * Fills a report viewer's display settings from a JSON string and prepares the report context it
 * will show. DesirializeFromIntialData deserializes InitialData into a ReportViewerPart and builds
 * a paging and column configuration from it. It then gets a ReportViewContext in one of several
 * ways: it reuses one already set on the model, refreshes a cached one through the report view
 * service, builds a new one from ReportID or DefaultReportID and stores it in ControlDataCache, or
 * makes an empty one. When that context has aggregation data, a chart source is registered under a
 * key made from ReportID and FolderId. View flags, button modes, sizes, the auto-refresh interval
 * and counts from the context are then copied onto the model.
 */
using TorveNor.Design.Report.Service;
using System;
using System.ServiceModel.Security;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.ServiceLayer.Utilities;
using Welnotec.Components.Page.ReportViewer;
using ZalvoVia.Security;
using ZalvoVia.Mvc.Host.Helpers;
using System.Web.Script.Serialization;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;


namespace ZalvoVia.Mvc.Host.Models
{
    /// <summary>
    /// ReportID, DefaultReportID, FolderId, contextID, IsGridViewEnabled, IsDrillForChart,
    /// RefreshInterval and ReportViewContext are read as inputs by DesirializeFromIntialData, so
    /// they must be set before calling it; most other properties are overwritten by that call.
    /// </summary>
    public class ReportViewModel
    {
        public string InstanceID { get; set; }
        public String ReportID { get; set; }
        public String DisplayViewType {get;set;}
        public string DefaultReportID { get; set; }
        public string DefaultFolderID { get; set; }
        public string FolderId { get; set; }
        public string ComponentId { get; set; }
        public string OutputOption { get; set; }
        public bool AllowReportSelection { get; set; }
        public bool ShowSearch { get; set; }
        public OptionShowMode ShowRefreshButton { get; set; }
        public OptionShowMode ShowExportButton { get; set; }
        public OptionShowMode ShowFavoriteButton { get; set; }
        public OptionShowMode ShowReportSaveButton { get; set; }
        public OptionShowMode ShowGroupExpanderMode { get; set; }
        public OptionShowMode ShowChartButtonsMode { get; set; }
        public OptionShowMode ShowRTEButton { get; set; }
        public ShowFiltersMode ShowFiltersMode { get; set; }
        public ViewSwitchMode ViewSwitchMode { get; set; }
        public bool ShowGroupActionsButton { get; set; }
        public bool HasTiles{get;set;}
        public bool HideSilverpartHeader { get; set; }
        public bool ShowMatrix{get;set;}
        public bool HasMatrix{get;set;}
        
        public bool IsBlurbViewEnabled{get;set;}
        public bool IsTextViewEnabled{get;set;}
        public bool IsCalendarViewEnabled{get;set;}
        public bool IsChartViewEnabled{get;set;}
        public bool IsTileViewEnabled{get;set;}
        /// <summary>
        /// Read before the context is chosen, and a false value skips every service call.
        /// Afterwards it is true only if it was already true and the part's ReportViews also
        /// include Data.
        /// </summary>
        public bool IsGridViewEnabled{get;set;}
        public bool IsMatrixViewEnabled{get;set;}
        public bool IsCellsViewEnabled{get;set;}
        public bool KeepSearchOpen { get; set; }
        /// <summary>
        /// JSON form of a ReportViewerPart. Null or empty makes DesirializeFromIntialData return
        /// null without changing any other property.
        /// </summary>
        public string InitialData { get; set; }

        public bool HasRuntimeFilters { get; set; }
        public bool? UsePaging { get; set; }
        public int NumberOfRowsPerPage { get; set; }
        public bool GridModelShowLinkOnHover { get; set; }
        public bool CollapseGroupsOnLoading { get; set; }

        public bool PreviewShowActions { get; set; }
        public bool FilterActions { get; set; }
        public string[] ActionCategoriesToShow { get; set; }
        public bool FilterActionsByName { get; set; }
        public string[] ActionNamesToShow { get; set; }
        public bool TextModeShowLinkOnHover { get; set; }

        public double PreviewWidth { get; set; }
        public double PreviewHeight { get; set; }
        public double RequestedHeight { get; set; }
        public double RequestedWidth { get; set; }
        /// <summary>
        /// If this is set before the call, it is reused as is and the report view service is not
        /// contacted.
        /// </summary>
        public ReportViewContext ReportViewContext { get; set; }
        public ReportViewConfiguration ReportViewConfiguration { get; set; }

        public string NoDataMessage { get; set; }
        public bool RememberSelectedGridRow { get; set; }

        public SettingsSaveMode SaveGridSettingsMode { get; set; }
        public bool AutoRefresh { get; set; }
        /// <summary>
        /// Changed only when RefreshInterval parses. Otherwise it keeps its earlier value, which
        /// for a new instance is TimeSpan.Zero.
        /// </summary>
        public TimeSpan AutoRefreshInterval { get; set; }
        /// <summary>
        /// Holds a JSON-encoded string, not a bare time span. For example "\"00:05:00\"" is first
        /// deserialized to 00:05:00 and then parsed to five minutes.
        /// </summary>
        public String RefreshInterval { get; set; }
        /// <summary>
        /// If set, this id reuses a cached context through UpdateReportViewInfo. It is replaced
        /// only when the resolved context reports a non-null ContextId.
        /// </summary>
        public string contextID { get; set; }
        public int RuntimeFiltersCount { get; set; }
        public int rowCounts { get; set; }
        public bool IsFavorite { get; set; }
        public string DataUrl{get;set;}
        public string ReportSearchKey { get; set; }

        public bool IsBlurbReportViewer { get; set; }

        public bool IsDrillMode { get; set; }
        public DataDrillView DataDrillModeType { get; set; }
        public string ReportCellIdForDrill { get; set; }
        public string TileID { get; set; }
        public string TileName { get; set; }
        public bool IsDrillForTile { get; set; }
        /// <summary>
        /// When true, a new context is built even if contextID is set.
        /// </summary>
        public bool IsDrillForChart { get; set; }
        public String TileType { get; set; }
        /// <summary>
        /// Receives the id returned by RegisterDynamicObjectContext for the chart source built from
        /// the context's aggregation data.
        /// </summary>
        public String StoredChartSourceId { get; set; }
        public bool AllowGrouping { get; set; }
        public string ParentReportViewInstanceID { get; set; }
        public bool ShowChartTab { get; set; }
        public int NumberOfCharts { get; set; }
        public bool showBlurbActionBar { get; set; }

        /// <summary>
        /// Returns the deserialized part, or null for empty InitialData. As a side effect it fills
        /// this model's properties and may call the report view service, write to ControlDataCache
        /// and register a chart source.
        /// </summary>
        public ReportViewerPart DesirializeFromIntialData()
        {
            // The user context and the service client are fetched before the empty check, so these
            // lookups happen even when the method returns null.
            AbstractUserContext _context = ContextHolder.GetCurrentUserContext(); 
            TorveNor.Design.Report.Service.ReportViewServiceClient reportViewService = ServiceHolder.ReportViewService;
            JavaScriptSerializer jsonDeserializer = new JavaScriptSerializer();
            if (String.IsNullOrEmpty(InitialData))
                return null;
            else
            {
                // Malformed JSON makes the serializer throw instead of returning null, so no
                // fallback applies in that case.
                ReportViewerPart reportViewerPart = jsonDeserializer.Deserialize<ReportViewerPart>(InitialData);

                ReportViewConfiguration config = new ReportViewConfiguration();

                ReportViewContext retVal;

                // Rows per page is copied only together with a non-null UsePaging, so a part with
                // no paging setting leaves both at the configuration's defaults.
                if (reportViewerPart.UsePaging != null)
                {
                    config.RowsPerPage = reportViewerPart.RowsPerPage;
                    config.UsePaging = reportViewerPart.UsePaging;
                }
                if (reportViewerPart.CanAddColumns != null)
                {
                    config.CanAddColumns = reportViewerPart.CanAddColumns;
                }

                // Order of choice: a context already on the model, then a cached context by
                // contextID, then a new build from ReportID, then from DefaultReportID, and
                // finally an empty context.
                if (ReportViewContext == null)
                {
                    if (this.IsGridViewEnabled)
                    {
                        //Get Cached context
                        if (!String.IsNullOrWhiteSpace(this.contextID) && !this.IsDrillForChart)
                        {
                            // Asks for ReportTextOutputType.FullReport on the cached context,
                            // while the build branches below ask for NoViews.
                            retVal = reportViewService.UpdateReportViewInfo(_context, this.contextID, config, 0, ReportTextOutputType.FullReport);
                        }
                        else
					    //Generate new context
                        {
                            // ReportID takes precedence, and DefaultReportID is used only when
                            // ReportID is null.
                            if (this.ReportID != null)
                            {
                                retVal = reportViewService.BuildReportViewInfo(_context,
                                                                  this.ReportID,
                                                                  this.FolderId,
                                                                  null,
                                                                  null,
                                                                  config, 0, ReportTextOutputType.NoViews);

                                // The cache key is a plain string concatenation: ReportID "R1"
                                // with FolderId "F2" gives "R1F2", and a null FolderId adds
                                // nothing.
                                Areas.HtmlPage.Models.ControlDataCache.Store(ReportID + FolderId,
                                new Areas.HtmlPage.Models.ControlDataModel
                                {
                                    Model = retVal,
                                    FolderId = FolderId
                                });

                            }
                            else
                            {
                                if (this.DefaultReportID != null)
                                {
                                    retVal = reportViewService.BuildReportViewInfo(_context,
                                                                 this.DefaultReportID,
                                                                 this.FolderId,
                                                                 null,
                                                                 null,
                                                                 config, 0, ReportTextOutputType.NoViews);

                                    // This branch builds from DefaultReportID and keys the cache
                                    // entry with DefaultReportID + FolderId.
                                    Areas.HtmlPage.Models.ControlDataCache.Store(DefaultReportID + FolderId,
                                     new Areas.HtmlPage.Models.ControlDataModel
                                     {
                                         Model = retVal,
                                         FolderId = FolderId
                                     });

                                }
                                else
                                {
                                    // With neither id there is nothing to build, so an empty
                                    // context marked as having no tiles is used and nothing is
                                    // cached.
                                    retVal = new ReportViewContext
                                    {
                                        HasTiles = false
                                    };
                                }
                            }
                        }

                    }
                    else
	                {
                        // With the grid view disabled no service call is made, and the context
                        // keeps its default values.
                        retVal = new ReportViewContext();	
	                }

                }
                else
                {
                    retVal = ReportViewContext;
                }

                if (retVal != null)
                {
                    if (retVal.ReportAggregationData != null)
                    {
                        ChartSource model = new Areas.HtmlPage.Models.ChartSource(retVal.ReportAggregationData);
             
                        // The old registration under this key is removed first, so the key then
                        // maps only to the new model. With ReportID "R1" and FolderId "F2" the key
                        // is "ChartSource_R1_F2".
                        DynamicObjectContextProvider.UnRegisterDynamicObjectContext("ChartSource_" + this.ReportID + "_" + this.FolderId);

                        string id = DynamicObjectContextProvider.RegisterDynamicObjectContext(model, "ChartSource_" + this.ReportID + "_" + this.FolderId);
                        this.StoredChartSourceId = id;
                    }
                }


                if (this.InitialData != null)
                {
                    // Each view flag is a bitwise mask test on ReportViews. If ReportViews
                    // combines Blurb and Charts, then IsBlurbViewEnabled and IsChartViewEnabled
                    // become true and the other flags tested this way become false.
                    this.IsBlurbViewEnabled = (((int)reportViewerPart.ReportViews & (int)Welnotec.Components.Page.ReportViewer.Views.Blurb) == (int)Welnotec.Components.Page.ReportViewer.Views.Blurb);
                    this.IsCalendarViewEnabled = (((int)reportViewerPart.ReportViews & (int)Welnotec.Components.Page.ReportViewer.Views.Calendar) == (int)Welnotec.Components.Page.ReportViewer.Views.Calendar);
                    this.IsChartViewEnabled = (((int)reportViewerPart.ReportViews & (int)Welnotec.Components.Page.ReportViewer.Views.Charts) == (int)Welnotec.Components.Page.ReportViewer.Views.Charts);
                    this.IsMatrixViewEnabled = (((int)reportViewerPart.ReportViews & (int)Welnotec.Components.Page.ReportViewer.Views.Matrix) == (int)Welnotec.Components.Page.ReportViewer.Views.Matrix);
                    // Unlike the other flags, this one is ANDed with its earlier value, so a grid
                    // disabled before the call stays disabled even when Data is present.
                    this.IsGridViewEnabled = ((int)reportViewerPart.ReportViews & (int)Welnotec.Components.Page.ReportViewer.Views.Data) == (int)Welnotec.Components.Page.ReportViewer.Views.Data && this.IsGridViewEnabled;
                    this.IsTextViewEnabled = (((int)reportViewerPart.ReportViews & (int)Welnotec.Components.Page.ReportViewer.Views.Text) == (int)Welnotec.Components.Page.ReportViewer.Views.Text);
                    this.IsCellsViewEnabled = (((int)reportViewerPart.ReportViews & (int)Welnotec.Components.Page.ReportViewer.Views.Cells) == (int)Welnotec.Components.Page.ReportViewer.Views.Cells);

                    // Tile view comes from a separate boolean on the part, not from the
                    // ReportViews mask.
                    this.IsTileViewEnabled = reportViewerPart.IsTileViewEnabled;
                    this.ShowExportButton = reportViewerPart.ShowExportButton;
                    this.ShowFavoriteButton = reportViewerPart.ShowFavoriteButton;
                    this.ShowSearch = reportViewerPart.ShowSearch;
                    this.ShowRefreshButton = reportViewerPart.ShowRefreshButton;
                    this.ShowGroupActionsButton = reportViewerPart.ShowGroupActionsButton;
                    this.ShowGroupExpanderMode = reportViewerPart.ShowGroupExpanderMode;
                    this.ShowChartButtonsMode = reportViewerPart.ShowChartButtonsMode;
                    this.ViewSwitchMode = reportViewerPart.ViewSwitchMode;
                    this.AllowReportSelection = reportViewerPart.AllowReportSelection;
                    this.KeepSearchOpen = reportViewerPart.KeepSearchOpen;

                    //Report View Infos
                    if (retVal != null)
                    {
                        // Context-derived settings are copied only for a non-null context, so
                        // ReportViewConfiguration ends up as the context's configuration, not the
                        // local config built above.
                        this.ReportViewContext = retVal;
                        this.HasRuntimeFilters = retVal.HasRuntimeFilters;
                        ReportViewConfiguration = retVal.Configuration;
                        this.HasTiles = retVal.HasTiles;
                    }

                    this.HideSilverpartHeader = reportViewerPart.HideSilverpartHeader;
                    this.UsePaging = reportViewerPart.UsePaging;
                    this.PreviewHeight = reportViewerPart.PreviewHeight;
                    // A NaN preview width falls back to 100. The preview height is copied without
                    // that check.
                    this.PreviewWidth = !Double.IsNaN(reportViewerPart.PreviewWidth) ? reportViewerPart.PreviewWidth : 100;
                    this.NumberOfRowsPerPage = reportViewerPart.RowsPerPage;
                    this.GridModelShowLinkOnHover = reportViewerPart.GridModeShowLinkOnHover;
                    this.ShowReportSaveButton = reportViewerPart.ShowReportSaveButton;
                    this.CollapseGroupsOnLoading = reportViewerPart.CollapseGroupsOnLoading;

                    this.PreviewShowActions = reportViewerPart.PreviewShowActions;
                    this.ActionCategoriesToShow = reportViewerPart.ActionCategoriesToShow;
                    this.ActionNamesToShow = reportViewerPart.ActionNamesToShow;
                    this.FilterActions = reportViewerPart.FilterActions;
                    this.FilterActionsByName = reportViewerPart.FilterActionsByName;
                    this.TextModeShowLinkOnHover = reportViewerPart.TextModeShowLinkOnHover;
                    this.NoDataMessage = reportViewerPart.NoDataMessage;

                    // The part's SaveGridSelectedRow value becomes RememberSelectedGridRow here.
                    this.RememberSelectedGridRow = reportViewerPart.SaveGridSelectedRow;
                    this.SaveGridSettingsMode = reportViewerPart.SaveGridSettingsMode;
                    this.ShowChartButtonsMode = reportViewerPart.ShowChartButtonsMode;

                    this.AutoRefresh = reportViewerPart.AutoRefresh;
                    this.ShowFiltersMode = reportViewerPart.ShowFiltersMode;
                    this.AllowGrouping = reportViewerPart.AllowGrouping;
                    this.ShowRTEButton = reportViewerPart.ShowRTEButton;
                    
                    this.RequestedHeight = reportViewerPart.RequestedHeight;
                    this.RequestedWidth = reportViewerPart.RequestedWidth;
                    
                    // The interval is parsed only when auto-refresh is on and a value was
                    // supplied. A string that TimeSpan.TryParse rejects leaves AutoRefreshInterval
                    // unchanged.
                    if (AutoRefresh == true && !String.IsNullOrEmpty(RefreshInterval))
                    {
                        string refreshIntervalStr = jsonDeserializer.Deserialize<String>(RefreshInterval);

                        TimeSpan t;
                        bool isValid = TimeSpan.TryParse(refreshIntervalStr, out t);

                        if (isValid)
                        {
                            AutoRefreshInterval = t;
                        }

                    }

                    // Uses the same Charts mask test as IsChartViewEnabled, so the chart tab
                    // follows whether the chart view is enabled.
                    this.ShowChartTab = ((int)reportViewerPart.ReportViews & (int)Welnotec.Components.Page.ReportViewer.Views.Charts) == (int)Welnotec.Components.Page.ReportViewer.Views.Charts;

                    // A null ContextId keeps the incoming contextID, so a reused cache id is kept.
                    if (retVal.ContextId != null)
                        this.contextID = retVal.ContextId;
                    this.RuntimeFiltersCount = retVal.RuntimeFiltersCount;
                    if (retVal.ReportViewResult != null)
                    {
                        // The row count is updated only when the context carries a view result.
                        // Otherwise the earlier value remains.
                        this.rowCounts = retVal.ReportViewResult.RowCount;
                    }
                    this.IsFavorite = retVal.IsFavorite;
                    this.showBlurbActionBar = reportViewerPart.ShowActionBar;
                }
                // The caller receives the raw part alongside the filled model, for settings that
                // are not copied onto it.
                return reportViewerPart;
            }
        }
    }
}
