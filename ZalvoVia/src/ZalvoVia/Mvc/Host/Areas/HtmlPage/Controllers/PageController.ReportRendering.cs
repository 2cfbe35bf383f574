/*
 * Serves the report-viewer pages: drill-down views, JSON grid data, compact and mobile viewers, a
 * month calendar and tile views. Each action gets the current user context, asks
 * ServiceHolder.ReportViewService to build, refresh, update or drill a ReportViewContext keyed by
 * a report context id, and hands the result to a Razor view or returns it as JSON.
 * RenderDrillDownReport serializes its drill model to JSON and puts it in ReportDataUrl, so
 * ReportLoad must later deserialize it from the drillModel query value. Page numbers from the
 * client are 1-based and are passed to the service 0-based through Math.Max(0, page - 1);
 * ReportLoad adds 1 back on the way out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Models;
using Welnotec.Components.Page.ReportViewer;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using Decisions.Model;
using TorveNor.Design.Report.Service.Comunication;
using Welnotec.Controls.ReportDesigner;
using Decisions.Silverlight.UI.Controls;
using System.Text;
using System.Configuration;
using System.Globalization;
using Newtonsoft.Json;
using Decisions.Models;
using ZalvoVia.Security;
using TorveNor.Design.Report.Tiles;
using TorveNor.Design.Report.Calendar;
using TorveNor.Data.ORMapper;
using TorveNor;
using TorveNor.Design.Report.Service;
using TorveNor.Design.Report.Matrix;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
    public partial class PageController
    {
        /// <summary>
        /// Runs synchronously and returns the service result directly. An empty or null contextId
        /// returns null without calling the service. Page 0 and page 1 both map to index 0, and
        /// page 3 maps to index 2. useMatrix is passed through unchanged.
        /// </summary>
        public ReportViewContext LoadReportIntesectionDataAsync(IntersectionData intersection, string contextId, ReportTextOutputType textOutputType, int pageIndex = 0, bool useMatrix = false)
        {
            if (!string.IsNullOrEmpty(contextId))
            {
                return ServiceHolder.ReportViewService.LoadReportIntersectionData(ContextHolder.GetCurrentUserContext(), contextId, Math.Max(0, pageIndex - 1), textOutputType, intersection, useMatrix);
            }
            return null;
        }

        /// <summary>
        /// Returns null for an empty contextId. A null configuration is replaced with a new default
        /// ReportViewConfiguration, so the service always receives one. The page is converted to
        /// 0-based in the same way as in the intersection loader.
        /// </summary>
        public ReportViewContext RefreshReportAsync(string contextId, int pageIndex = 0, ReportTextOutputType textOutputType = ReportTextOutputType.Html, ReportViewConfiguration configuration = null)
        {
            if (!string.IsNullOrEmpty(contextId))
            {
                return ServiceHolder.ReportViewService.RefreshReportData(ContextHolder.GetCurrentUserContext(), contextId, configuration ?? new ReportViewConfiguration(), Math.Max(0, pageIndex - 1), textOutputType);
            }
            return null;
        }

        public ActionResult RenderDrillDownReport(ReportDrillDownModel drillModel, string reportContextId)
        {
            // A missing InstanceId gets a new GUID string with hyphens stripped, which gives 32
            // hex characters. The id is reused below and also travels in the serialized drill
            // model.
            drillModel.InstanceId = drillModel.InstanceId ?? Guid.NewGuid().ToString().Replace("{", "").Replace("}", "").Replace("-", "");
            ReportContextInfo reportContextInfo = null;

            // Only the Chart branch without a ChartId reads this cached context, to reuse its
            // configuration. A cached entry's Model must be a ReportContextInfo, or the cast
            // throws.
            ControlDataModel controlDataModel = ControlDataCache.GetControlData(reportContextId);
            if (controlDataModel != null)
            {
                reportContextInfo = (ReportContextInfo)controlDataModel.Model;
            }
            ReportTextOutputType textOutputType = ReportTextOutputType.Html;
            // Maps the drill-down mode to a service output type. "Data" and "Grid" both give Html,
            // and any unrecognized mode keeps the Html default.
            switch (drillModel.DrillDownMode)
            {
                case "Data":
                case "Grid":
                    textOutputType = ReportTextOutputType.Html;
                    break;
                case "Text":
                    textOutputType = ReportTextOutputType.Text;
                    break;
                case "Blurb":
                    textOutputType = ReportTextOutputType.Blurb;
                    break;
                case "Cells":
                    textOutputType = ReportTextOutputType.RtfCalcTable;
                    break;
                default:
                    break;
            }
            // Sets up a chromeless viewer that allows no report selection, saves no settings and
            // shows no save or RTE buttons. It exposes the Data, Blurb, Text and Cells views,
            // which match SelectedReportViews below.
            ReportViewerPart reportViewerPart = new ReportViewerPart();
            reportViewerPart.SilverPartType = SilverPartType.Chromeless;
            reportViewerPart.AllowReportSelection = false;
            reportViewerPart.SaveSelectedReportMode = SettingsSaveMode.No;
            reportViewerPart.SaveGridSettingsMode = SettingsSaveMode.No;
            reportViewerPart.ShowReportSaveButton = OptionShowMode.None;
            reportViewerPart.ShowRTEButton = OptionShowMode.None;
            reportViewerPart.ReportViews = Views.Data | Views.Blurb | Views.Text | Views.Cells;
            reportViewerPart.GridModeNavigateBehavior = NavigateBehavior.Window;
            reportViewerPart.ShowFiltersMode = ShowFiltersMode.InlineStartClosed;
            ReportViewCommonModel model = new ReportViewCommonModel(reportViewerPart);
            model.ReportContextInfo = new ReportContextInfo(reportViewerPart);
            model.ReportViewerModel.InstanceId = drillModel.InstanceId;
            model.ReportViewerModel.DefaultMode = drillModel.DrillDownMode;
            model.ReportViewerModel.SelectedReportViews = new[] { "Data", "Text", "Blurb", "Cells" };
            model.ReportViewerModel.IsDrillDown = true;
            var userContext = ContextHolder.GetCurrentUserContext();
            var reportViewService = ServiceHolder.ReportViewService;
            // Chooses how to load the drilled data based on the drill source. Every branch
            // requests page 0 with the output type chosen above. Only Matrix passes useMatrix as
            // true.
            switch (drillModel.DrillDownFrom)
            {
                case "Matrix":
                    // Looks up the matrix cell's intersection data by report context id and cell
                    // id, then loads that subset from the service.
                    var intersectionDataMatrix = IntersectionDataHelper.GetIntersectionDataHolder(new IntersectionDataHolderGetter(reportContextId
                        , drillModel.MatrixCellId, IntersectionDataParentType.Matrix)).IntersectionData;
                    model.ReportContextInfo.ReportViewContext = reportViewService.LoadReportIntersectionData(
                        userContext, reportContextId, 0, textOutputType, intersectionDataMatrix, true);
                    break;
                case "Tile":
                    model.ReportContextInfo.ReportViewContext = reportViewService.LoadReportTileData(
                        userContext, reportContextId, 0, textOutputType, drillModel.TileId, drillModel.TileName ?? string.Empty);
                    break;
                case "Chart":
                    // With a ChartId, the chart's series and type settings select an intersection.
                    // Without one, the whole report is rebuilt from ReportId and FolderId instead.
                    if (!string.IsNullOrWhiteSpace(drillModel.ChartId))
                    {
                        ChartArrayModel chartModel = new ChartArrayModel
                        {
                            AvailabelSeriesName = drillModel.ChartAvailableSeriesNames,
                            UseMatrixAssource = drillModel.UseMatrixAsSource,
                            ReportContextId = reportContextId,
                            ChartType = drillModel.ChartType,
                            SeriesName = drillModel.SeriesNames,
                        };
                        ChartIntersectionDataHolderGetter holderGetter = new ChartIntersectionDataHolderGetter(reportContextId, drillModel.ChartId, chartModel);
                        var intersectionDataChart = IntersectionDataHelper.GetIntersectionDataHolder(holderGetter)
                            .IntersectionData;
                        model.ReportContextInfo.ReportViewContext = reportViewService.LoadReportIntersectionData(
                            userContext, reportContextId, 0, textOutputType, intersectionDataChart);
                    }
                    else
                    {
                        // Reuses the cached context's configuration when one was found, otherwise
                        // a default configuration. A cached ReportContextInfo must have a non-null
                        // ReportViewContext.
                        model.ReportContextInfo.ReportViewContext = reportViewService.BuildReportViewInfo(
                                        userContext, drillModel.ReportId, drillModel.FolderId, null, null,
                                        reportContextInfo != null ? reportContextInfo.ReportViewContext.Configuration : new ReportViewConfiguration(), 0, textOutputType);
                    }
                    break;
                case "Calendar":
                    // Drills into the calendar items between the model's start and end dates.
                    model.ReportContextInfo.ReportViewContext =
                        reportViewService.DrillCalendar(userContext, reportContextId, drillModel.CalendarStartDate, drillModel.CalendarEndDate, textOutputType);
                    break;
                default: break;
            }
            // Copies the folder, report and context ids from whichever context the branch
            // produced, so later grid requests target that context.
            model.ReportViewerModel.FolderId = model.ReportContextInfo.ReportViewContext.FolderId;
            model.ReportViewerModel.ReportId = model.ReportContextInfo.ReportViewContext.ReportId;
            model.ReportViewerModel.ReportContextId = model.ReportContextInfo.ReportViewContext.ContextId;
            // Serializes the whole drill model to JSON. Url.Action puts it in the query string as
            // drillModel, which is the parameter name ReportLoad reads.
            StringBuilder sb = new StringBuilder();
            var jw = new JsonTextWriter(new System.IO.StringWriter(sb));
            var js = new JsonSerializer();
            js.Serialize(jw, drillModel);
            model.ReportViewerModel.ReportDataUrl = Url.Action("ReportLoad", new { drillModel = sb.ToString() });
            ViewBag.ShowSilverLight = IsShowSilverlight;
            return View("_ReportViewerCommonView", model);
        }

        /// <summary>
        /// Returns one page of grid rows as JSON for the drill-down viewer. Defaults are 500 rows
        /// per page and page 1. The response carries page count, current page, row count, rows,
        /// cell styling and aggregation data.
        /// </summary>
        public JsonResult ReportLoad(string drillModel, string reportContextId, int numberOfRowsPerPage = 500, int page = 1, string sidx = "", string sord = "", string searchString = "", string filterByData = "", string groupBy = "", bool isDrillLoaded = false, bool isUpdate = false)
        {
            JsonSerializer js = new JsonSerializer();
            // drillModel must be JSON that yields a ReportDrillDownModel, because the resulting
            // model's ReportId and FolderId are read on the next lines.
            ReportDrillDownModel model = js.Deserialize(new System.IO.StringReader(drillModel), typeof(ReportDrillDownModel)) as ReportDrillDownModel;

            int pageIndex = page;
            ReportViewConfiguration newConfiguration = new ReportViewConfiguration();
            // Starts from the configuration built by updateReportConfiguration from the sort,
            // grouping and filter arguments. The row count and search text are then set on top of
            // it.
            newConfiguration = updateReportConfiguration(model.ReportId, reportContextId, model.FolderId, sidx, groupBy, filterByData, true);
            newConfiguration.RowsPerPage = numberOfRowsPerPage;
            newConfiguration.TextFilter = searchString;
            ReportViewContext viewContext = null;
            // isUpdate selects UpdateReportViewInfo, and otherwise RefreshReportAsync is used.
            // Both take Html output and a 0-based page, so page 2 becomes index 1.
            if (isUpdate)
            {
                viewContext = ServiceHolder.ReportViewService.UpdateReportViewInfo(ContextHolder.GetCurrentUserContext(), reportContextId, newConfiguration, Math.Max(0, pageIndex - 1), ReportTextOutputType.Html);
            }
            else
            {
                viewContext = RefreshReportAsync(reportContextId, pageIndex, ReportTextOutputType.Html, newConfiguration);
            }

            var groupColumns = new List<string>();
            if (!string.IsNullOrEmpty(groupBy))
            {
                var groupByColumns = groupBy.Split(new char[] { ',' });
                foreach (var colunm in groupByColumns)
                {
                    groupColumns.Add(colunm);
                }
            }
            List<Dictionary<string, object>> computedRows;
            List<ReportViewerCellColoring> cellsColoring;
            List<ReportViewerCellColoring> cellsTextFormatting;
            // Fills the row dictionaries and the coloring and text-formatting lists from the
            // loaded context. filterByData is passed through and the other string argument is
            // empty.
            GetComputedRows(viewContext, model.InstanceId, out computedRows, out cellsColoring, out cellsTextFormatting,"",filterByData);

            // A null SubTotals array is replaced with an empty one, so AggregationData always
            // receives a list.
            AggregationData aggregationData = new AggregationData(viewContext.ReportAggregationData, new List<TorveNor.Design.Report.SubcalcFields.SubCalcFieldDefinition>(viewContext.SubTotals ?? new TorveNor.Design.Report.SubcalcFields.SubCalcFieldDefinition[0]));
            var results = computedRows.ToArray();
            // page is converted back to 1-based from the context's PageIndex. AllowGet lets the
            // JSON be returned to GET requests such as the ReportDataUrl link.
            return new DecisionsJsonResult()
            {
                Data = new
                {
                    total = viewContext.PageCount,
                    page = viewContext.PageIndex + 1,
                    records = viewContext.ReportViewResult.RowCount,
                    rows = results,
                    contextId = viewContext.ContextId,
                    cellStyleCollection = cellsColoring,
                    cellFormattingCollection = cellsTextFormatting,
                    GroupAggregation = aggregationData.GroupAggregation,
                    Series = aggregationData.Series,
                    TotalAggregation = aggregationData.TotalAggregation
                },
                JsonRequestBehavior = JsonRequestBehavior.AllowGet
            };
        }

        /// <summary>
        /// Removes the intersection data cached for this report context.
        /// </summary>
        public void ClearServerIntersectionCache(string reportContextId)
        {
            IntersectionDataHelper.Remove(reportContextId);
        }

        /// <summary>
        /// Builds a text-only compact viewer for a tile drill-down on mobile. The report and folder
        /// come from the tile model, and the model is passed along for the view.
        /// </summary>
        public ActionResult RenderReportForTileMobile(TileDrillDownModel tileDrillDownModel)
        {
            ReportViewerPart reportViewerPart = new ReportViewerPart()
            {
                DefaultReportID = tileDrillDownModel.ReportId,
                DefaultFolderID = tileDrillDownModel.FolderId,
                SelectedReportViews = new[] { "Text" }
            };
            ReportViewerPartCompactModel model = new ReportViewerPartCompactModel(reportViewerPart)
            {
                Mode = "Text",
                SupportedModes = reportViewerPart.SelectedReportViews,
                TileDrillDownModel = tileDrillDownModel
            };
            return View("~/Areas/HtmlPage/Views/Page/_ReportViewerPartial.cshtml", model);
        }

        public ActionResult RenderReportPartial(ReportViewerPartCompactModel reportViewerPartCompact)
        {
            // Called before any of the compact model's properties are read below.
            reportViewerPartCompact.Desirialize();
            var newConfiguration = new ReportViewConfiguration();
            // Paging follows the part's UsePaging when it is set and otherwise defaults to true.
            // The page size is always fixed at 50 rows.
            if (reportViewerPartCompact.ReportViewerPart != null && reportViewerPartCompact.ReportViewerPart.UsePaging.HasValue)
            {
                newConfiguration.UsePaging = reportViewerPartCompact.ReportViewerPart.UsePaging;
            }
            else
            {
                newConfiguration.UsePaging = true;
            }
            newConfiguration.RowsPerPage = 50;
            ReportViewContext viewContext = null;
            var service = ServiceHolder.ReportViewService;
            // Context selection order: an existing ContextId is updated, otherwise a ReportId is
            // built, otherwise the part's DefaultReportID is built. All three use page 0 and Text
            // output. When none apply, viewContext stays null, HasRuntimeFilters is false and the
            // view gets the model unchanged.
            if (!String.IsNullOrEmpty(reportViewerPartCompact.ContextId))
            {
                viewContext = service.UpdateReportViewInfo(ContextHolder.GetCurrentUserContext(), reportViewerPartCompact.ContextId, newConfiguration, 0, ReportTextOutputType.Text);
            }
            else if (!String.IsNullOrEmpty(reportViewerPartCompact.ReportId))
            {
                viewContext = service.BuildReportViewInfo(ContextHolder.GetCurrentUserContext(), reportViewerPartCompact.ReportId, reportViewerPartCompact.FolderId, null, null, newConfiguration, 0, ReportTextOutputType.Text);
            }
            else if (reportViewerPartCompact.ReportViewerPart != null)
            {
                var idDefined = reportViewerPartCompact.ReportViewerPart.DefaultReportID;
                if (!String.IsNullOrEmpty(idDefined))
                {
                    viewContext = service.BuildReportViewInfo(ContextHolder.GetCurrentUserContext(), idDefined, reportViewerPartCompact.FolderId, null, null, newConfiguration, 0, ReportTextOutputType.Text);
                }
            }
            reportViewerPartCompact.HasRuntimeFilters = viewContext != null && viewContext.HasRuntimeFilters;
            if (viewContext != null)
            {
                reportViewerPartCompact.ReportName = viewContext.ReportName;
                reportViewerPartCompact.ContextId = viewContext.ContextId;
                // Starts from the default views and removes Tiles and Calendar when the part
                // disables them or the report lacks them. With no part, only the report's flags
                // decide.
                List<string> partSupportedViews = new List<string>(reportViewerPartCompact.DefaultSupportedViews);
                if (((reportViewerPartCompact.ReportViewerPart != null && !(reportViewerPartCompact.ReportViewerPart.IsTileViewEnabled))) || (viewContext.HasTiles == false))
                {
                    partSupportedViews.Remove("Tiles");
                }
                if (((reportViewerPartCompact.ReportViewerPart != null && !(reportViewerPartCompact.ReportViewerPart.IsCalendarViewEnabled))) || (viewContext.HasCalendar == false))
                {
                    partSupportedViews.Remove("Calendar");
                }
                reportViewerPartCompact.SupportedModes = partSupportedViews.ToArray();
                reportViewerPartCompact.ReportViewContext = viewContext;
            }
            return View("~/Areas/HtmlPage/Views/Page/_ReportViewerPartial.cshtml", reportViewerPartCompact);
        }

        /// <summary>
        /// Builds a mobile month calendar as a grid of 7 header cells followed by 42 day cells,
        /// which is six weeks. A null date uses CalenderModel's parameterless constructor.
        /// </summary>
        public ActionResult RenderCalanderView(string reportContextId, string instanceId, DateTime? date = null)
        {
            CalenderModel _calendarModel = date.HasValue ? new CalenderModel(date) : new CalenderModel();
            DateTime firstDateOfMonth = _calendarModel.FirstDateOfMonth();
            int previousMonthDays = _calendarModel.PreviousMonthDays(firstDateOfMonth);
            DateTime calendarBeginDate;
            // The grid starts PreviousMonthDays days before the 1st, so a value of 3 starts it
            // three days earlier. When the month is the year and month of DateTime.MinValue, it
            // starts on the 1st, because earlier dates cannot exist.
            if (DateTimeUtilities.CompareYearMonth(firstDateOfMonth, DateTime.MinValue) > 0)
            {
                calendarBeginDate = _calendarModel.Calendar.AddDays(firstDateOfMonth, -previousMonthDays);
            }
            else
            {
                calendarBeginDate = firstDateOfMonth;
            }
            // create day name items for the calendar header
            for (int i = 0; i < 7; i++)
            {
                string cellName = DateTimeUtilities.GetShortestDayName(i).ToUpper();
                CalenderDayTitleModel titleItem = new CalenderDayTitleModel(cellName, i);
                _calendarModel.CalenderDayTitles.Add(titleItem);
            }
            var calendarStart = _calendarModel.FirstDateOfMonth();
            var calendarEnd = _calendarModel.LastDateOfMonth();
            // Calendar items are requested only for the first to the last date of the model's
            // month. The null argument is passed as is.
            CalendarItem[] calendarItems = ServiceHolder.ReportViewService.GetCalendarForCalendarSummary(ContextHolder.GetCurrentUserContext(), reportContextId, calendarStart, calendarEnd, null);
            // The index runs from 7 to 48 so that day cells follow the seven title indexes. Each
            // cell gets the current date and the fetched items, and the date then moves on by one
            // day.
            for (int i = 7; i < 49; i++)
            {
                CalanderDayModel day = new CalanderDayModel(calendarBeginDate, i, _calendarModel, calendarItems);
                _calendarModel.CalanderDays.Add(day);
                DateTime? lastDate = DateTimeUtilities.DiscardTime(DateTime.MaxValue);
                // Advances only while the current date is before the date part of
                // DateTime.MaxValue, so AddDays cannot pass the last valid date.
                if (lastDate.HasValue && DateTime.Compare(lastDate.Value, calendarBeginDate) > 0)
                {
                    calendarBeginDate = _calendarModel.Calendar.AddDays(calendarBeginDate, 1);
                }
            }
            _calendarModel.InstanceId = instanceId;
            _calendarModel.ContextId = reportContextId;
            return View("Calander.Mobile", _calendarModel);
        }

        /// <summary>
        /// Rebuilds the ReportViewerPart from the model's initial data and passes the report,
        /// folder, instance and component ids to the view through ViewBag.
        /// </summary>
        public ActionResult RenderReport(ReportViewModel model)
        {
            var reportViewer = model.DesirializeFromIntialData();
            ViewBag.ReportID = model.ReportID;
            ViewBag.FolderId = model.FolderId;
            ViewBag.InstanceId = model.InstanceID;
            ViewBag.ComponentId = model.ComponentId;
            TypedSilverlightComponentModel<ReportViewerPart> silverlightModel = new TypedSilverlightComponentModel<ReportViewerPart>(reportViewer, null);
            return View("~/Areas/HtmlPage/Views/Page/ReportViewerPartView.cshtml", silverlightModel);
        }

        /// <summary>
        /// Picks the first tile whose TileType matches. If none match, the view receives null.
        /// Every argument, including the sort style that defaults to "NoSort", goes to the view
        /// through ViewData. GetTiles must return a non-null sequence.
        /// </summary>
        public ActionResult RenderTileReportView(string TileType, string ReportId, string FolderId, string reportContextId, string componentId, string SortStyle = "NoSort")
        {
            var userContext = ContextHolder.GetCurrentUserContext();
            var reportViewService = ServiceHolder.ReportViewService;
            var tiles = reportViewService.GetTiles(userContext, reportContextId);
            Tile tile = null;
            tile = tiles.FirstOrDefault(tT => tT.TileType == TileType);
            ViewData["TileType"] = TileType;
            ViewData["SortStyle"] = SortStyle;
            ViewData["ReportId"] = ReportId;
            ViewData["FolderId"] = FolderId;
            ViewData["reportContextId"] = reportContextId;
            ViewData["componentId"] = componentId;
            return View("~/Areas/HtmlPage/Views/Page/_PartialTileReportViewer.cshtml", tile);
        }
    }
}
