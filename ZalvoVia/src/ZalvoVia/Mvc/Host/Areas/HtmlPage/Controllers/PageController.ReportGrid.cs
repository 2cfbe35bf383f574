/*
 * Serves report grids on HTML pages. One action renders the report viewer view from a sized model.
 * The other returns one page of drill-down grid data as JSON. That JSON action reads a serialized
 * drill description and asks the report view service to build, update or drill a report context,
 * depending on where the drill came from and whether it has already loaded. It then turns the
 * resulting view context into sorted row dictionaries, cell coloring lists and aggregation data. A
 * private helper tests whether any value in a report row contains a search text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using System.Web.Optimization;
using Decisions.Models;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Models;
using ZalvoVia.Security;
using TorveNor.Design.Report.Matrix;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;
using Newtonsoft.Json;
using System.Globalization;
using TorveNor.Design.Report;
using TorveNor.Design.Report.Service.Comunication;
using ZalvoVia.Mvc.Host.Controllers;
using TorveNor;
namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
    public partial class PageController : DecisionsController
    {
        /// <summary>
        /// Returns true at the first data pair whose string form contains text, ignoring case. For
        /// example, a value of 12345 matches "234" but not "999". Empty text matches every
        /// non-blank value, because IndexOf of an empty string is 0. Null text makes IndexOf throw
        /// ArgumentNullException.
        /// </summary>
        private bool FilterRows(ReportRow row, ReportColumnInfo[] columnInfo, string text)
        {
            foreach (DataPair rowData in row.Data)
            {
                if (rowData.OutputValue != null &&
                    rowData.OutputValue is DateTime)
                {
                    DateTime date = Convert.ToDateTime(rowData.OutputValue);
                    // date.Date.ToString() uses the current culture's general format, which
                    // includes the midnight time part, so the search text is matched against that
                    // formatted string.
                    if (!string.IsNullOrWhiteSpace(date.Date.ToString()) && date.Date.ToString().IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                        return true;
                }
                else
                {
                    for (int i = 0; i < columnInfo.Length; i++)
                    {
                        // The pair is tested once for each column whose FieldName equals its Name,
                        // and it is skipped when no column matches.
                        if (columnInfo[i].FieldName == rowData.Name)
                        {
                            // A type name that Type.GetType cannot resolve gives null and falls to
                            // the else branch.
                            Type type = Type.GetType(columnInfo[i].FullTypeName);
                            if (typeof(DateTime?) == type)
                            {
                                // Nullable date columns are matched on the value's own ToString
                                // output, time part included, not on the date alone.
                                if (rowData.OutputValue != null)
                                    if (!string.IsNullOrWhiteSpace((rowData.OutputValue).ToString()) && (rowData.OutputValue).ToString().IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                                        return true;
                            }
                            else
                            {
                                if (rowData.OutputValue != null)
                                    if (!string.IsNullOrWhiteSpace((rowData.OutputValue).ToString()) && (rowData.OutputValue).ToString().IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                                        return true;
                            }
                        }
                    }
                }
            }
            // Reached when no pair matched, including a row with no data pairs.
            return false;
        }

        /// <summary>
        /// Builds the viewer model from the requested report, folder and size, and leaves all data
        /// loading to the rendered view.
        /// </summary>
        public ActionResult DisplayReport(string reportID, string folderID, string navigationBehaviour, double height = 750, double width = 1400)
        {
            var model = new RunReportModel(width, height);
            model.DefaultFolderId = folderID;
            model.DefaultReportId = reportID;
            // model.ComponentId and ViewBag.ComponentID each receive a separate new GUID, so the
            // two never share a value.
            model.ComponentId = Guid.NewGuid().ToString();
            // Any non-empty navigationBehaviour marks the report as opened in a dialog.
            model.IsOpenInDialog = !string.IsNullOrEmpty(navigationBehaviour);
            model.Height = height;
            model.Width = width;
            ViewBag.ComponentID = Guid.NewGuid();
            ViewBag.IsDrill = false;
            ViewBag.ThemeFilePath = GenerateThemeData(null, null, null);
            return this.View("~/Areas/HtmlPage/Views/Page/_DisplayReport.cshtml", model);
        }

        /// <summary>
        /// Takes the drill description as JSON and an existing report context id, plus grid paging,
        /// sorting, search, filter and grouping inputs.
        /// </summary>
        public JsonResult JsonResultForGridInDrill(string drillModel,string reportContextId,
          int numberOfRowsPerPage = 500 , int page = 1, string sidx = "", string sord = "", string searchString = "",
            string filterByData = "", string groupBy = "", bool isDrillLoaded = false)
        {
            JsonSerializer serializer = new JsonSerializer();
            var reportDrilDownModel = serializer.Deserialize(new StringReader(drillModel), typeof(ReportDrillDownModel))
                as ReportDrillDownModel;
            // The isDrillLoaded argument is replaced by the drill model's flag, which picks
            // between first load and update below. A drillModel of JSON null deserializes to null
            // and throws here.
            isDrillLoaded = reportDrilDownModel.IsDrillDownComplete;
            AbstractUserContext userContext = ContextHolder.GetCurrentUserContext();
            TorveNor.Design.Report.Service.ReportViewServiceClient reportViewService = ServiceHolder.ReportViewService;

            // position is one-based and is sent to the service as Math.Max(0, position - 1). Page
            // 3 becomes index 2, and 0 or a negative page becomes index 0.
            var position = 1;
            // The page is read from the raw query string. It stays 1 when the key is absent, and a
            // failed TryParse, which leaves 0, is reset to 1.
            if (Request.QueryString.AllKeys.Contains("page") && !int.TryParse(Request.QueryString.Get("page"), out position))
            {
                position = 1;
            }

            ReportViewContext viewContext = new ReportViewContext();
            ReportViewConfiguration viewConfiguration = new ReportViewConfiguration();

            // The configuration is built with the sort column, grouping and filter, and then gets
            // rows per page and the search text. Only the Chart branch without a chart id and the
            // already-loaded update use it.
            viewConfiguration = updateReportConfiguration(reportDrilDownModel.ReportId, reportContextId, reportDrilDownModel.FolderId,
                                                           sidx, groupBy, filterByData, true);
           viewConfiguration.RowsPerPage = numberOfRowsPerPage;
            viewConfiguration.TextFilter = searchString;

            List<string> groupingFields = new List<string>();
            if (!string.IsNullOrEmpty(groupBy))
            {
                // Split without trimming: "Region,Status" gives two fields, while "Region, Status"
                // keeps " Status" with its leading space.
                string[] splitedGroupingFields = groupBy.Split(',');
                foreach (string field in splitedGroupingFields)
                {
                    groupingFields.Add(field);
                }
            }
            // On first load the source is chosen by an exact, case-sensitive match on
            // DrillDownFrom. A null or unknown value falls to default.
            if (!isDrillLoaded)
            {
                switch (reportDrilDownModel.DrillDownFrom)
                {
                    case "Matrix":
                        IntersectionData dataToPass = IntersectionDataHelper.GetIntersectionDataHolder(new IntersectionDataHolderGetter(reportContextId, reportDrilDownModel.MatrixCellId, IntersectionDataParentType.Matrix)).IntersectionData; 
                        viewContext = reportViewService.LoadReportIntersectionData(userContext, reportContextId, Math.Max(0, position - 1), ReportTextOutputType.Html, dataToPass, true);
                        break;
                    case "Tile":
                        // A null tile name is sent as an empty string.
                        viewContext = reportViewService.LoadReportTileData(userContext, reportContextId, Math.Max(0, position - 1), ReportTextOutputType.Html, reportDrilDownModel.TileId, 
                            reportDrilDownModel.TileName ?? string.Empty);
                        break;
                    case "Chart":
                        // With a chart id, intersection data is built from the chart's series,
                        // type and grouping fields. The field list stays null when GroupingFields
                        // is blank.
                        if (!string.IsNullOrWhiteSpace(reportDrilDownModel.ChartId))
                        {
                            List<string> selectedFielsd = null;
                            if (!string.IsNullOrWhiteSpace(reportDrilDownModel.GroupingFields))
                            {
                                selectedFielsd = reportDrilDownModel.GroupingFields.Split(',').ToList();
                            }
                            var chartArrayModel = new ChartArrayModel() { AvailabelSeriesName = reportDrilDownModel.ChartAvailableSeriesNames, UseMatrixAssource = reportDrilDownModel.UseMatrixAsSource, ReportContextId = reportContextId, ChartType = reportDrilDownModel.ChartType,
                                SeriesName = reportDrilDownModel.SeriesNames, GroupingField = selectedFielsd };
                            var chartIntersectionDataHolderGetter = new ChartIntersectionDataHolderGetter(reportContextId, reportDrilDownModel.ChartId, chartArrayModel);
                            IntersectionData chartDataToPass = IntersectionDataHelper.GetIntersectionDataHolder(chartIntersectionDataHolderGetter).IntersectionData;
                            viewContext = reportViewService.LoadReportIntersectionData(userContext, reportContextId, Math.Max(0, position - 1), ReportTextOutputType.Json, chartDataToPass, false);
                        }
                        else
                        {
                            // Without a chart id, a fresh report view is built from the report and
                            // folder ids using the prepared configuration.
                            viewContext = reportViewService.BuildReportViewInfo(userContext, reportDrilDownModel.ReportId, reportDrilDownModel.FolderId, null, null, viewConfiguration, Math.Max(0, position - 1), ReportTextOutputType.Json);
                        }
                        break;
                        case "Calendar":
                            viewContext = reportViewService.DrillCalendar(userContext, reportContextId, reportDrilDownModel.CalendarStartDate, reportDrilDownModel.CalendarEndDate,ReportTextOutputType.Json);
                            break;
                    default:
                        // Default ignores the prepared configuration and uses an empty one. A null
                        // context id builds a new HTML view, and any other id refreshes that
                        // context as JSON.
                        ReportViewConfiguration prevViewConfiguration = new ReportViewConfiguration();
                        if (reportContextId == null)
                            viewContext = reportViewService.BuildReportViewInfo(userContext, reportDrilDownModel.ReportId, reportDrilDownModel.FolderId, null, null, prevViewConfiguration, Math.Max(0, position - 1), ReportTextOutputType.Html);
                        else
                            viewContext = reportViewService.UpdateReportViewInfo(userContext, reportContextId, prevViewConfiguration, Math.Max(0, position - 1), ReportTextOutputType.Json);
                        break;
                }
            }
            else
            {
                // Once the drill has loaded, paging, sorting and searching refresh the existing
                // context with the prepared configuration.
                viewContext = reportViewService.UpdateReportViewInfo(userContext, reportContextId, viewConfiguration, Math.Max(0, position - 1),ReportTextOutputType.Json);
            }

            List<Dictionary<string, object>> dataRows = new List<Dictionary<string, object>>();

            var gridCellColoringRows = new List<ReportViewerCellColoring>();
            var gridCellColoringGroupedRows = new List<ReportViewerCellColoring>();

            // The out parameters replace the lists created above with rows and coloring data
            // computed from the view context.
            GetComputedRows(viewContext, reportDrilDownModel.InstanceId,
                out dataRows, out gridCellColoringRows, out gridCellColoringGroupedRows,
                searchString,
                "");  
            // Rows are ordered by sidx and the grouping fields, and the result is written back
            // into dataRows.
            GetSortedRows(sidx, groupingFields, dataRows, out dataRows);

            var aggregationDataByGroup = new List<AggregationView>();
            var aggregationSeries = new List<string>();
            Dictionary<ZalvoVia.Mvc.Host.Areas.HtmlPage.Models.ChartSource.PathInfo, Dictionary<string, List<AggregatedDataItem>>> data = new Dictionary<ZalvoVia.Mvc.Host.Areas.HtmlPage.Models.ChartSource.PathInfo, Dictionary<string, List<AggregatedDataItem>>>();
            // Without aggregation data, chartData stays an empty dictionary and the aggregation
            // lists stay empty.
            if (viewContext.ReportAggregationData != null)
            {
                var chartConfiguration = viewContext.ReportAggregationData;
              ZalvoVia.Mvc.Host.Areas.HtmlPage.Models.ChartSource chartSource = new ZalvoVia.Mvc.Host.Areas.HtmlPage.Models.ChartSource(chartConfiguration);
                data = chartSource.data;
                aggregationSeries.AddRange(chartSource.series);
                // Null SubTotals becomes an empty list, so the totals helper always gets a list.
                List<TorveNor.Design.Report.SubcalcFields.SubCalcFieldDefinition> subTotals = new List<TorveNor.Design.Report.SubcalcFields.SubCalcFieldDefinition>(viewContext.SubTotals ?? new TorveNor.Design.Report.SubcalcFields.SubCalcFieldDefinition[] { });
                GridHelper gridHelper = new GridHelper();
                // A null grand total result leaves aggregations empty.
                var grandTotals = gridHelper.GetTotalAggregations(chartConfiguration, subTotals);
                if (grandTotals != null)
                    aggregationDataByGroup.AddRange(grandTotals.ToList());
            }
            var retData = dataRows.ToArray();
            // total is the page count, and page turns the zero-based PageIndex back into one-based
            // (index 2 gives 3). reportContextId is returned so the next request can take the
            // update path.
            var jsonObject = new {
                total = viewContext.PageCount,
                page = viewContext.PageIndex+1,
                records = viewContext.ReportViewResult.RowCount,
                rows = retData,
                reportContextId = viewContext.ContextId,
                chartData = data,
                gridCellColoringRows = gridCellColoringRows,
                gridCellColoringGroupedRows = gridCellColoringGroupedRows,
                aggregations = aggregationDataByGroup,
                aggregationSeries = aggregationSeries
            };

            // AllowGet lets this answer GET requests, which ASP.NET MVC JSON results refuse unless
            // this behavior is set.
            return new DecisionsJsonResult()
            {
                Data = jsonObject,
                JsonRequestBehavior = JsonRequestBehavior.AllowGet
            };
            
        }

    }
}
