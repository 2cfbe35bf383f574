/*
 * Serves report and chart data to HTML pages: the action list for a folder, text, blurb or
 * drill-down report output, and the point arrays behind charts. GetChartArray calls
 * GetChartSeries, which resolves a report view context from ControlDataCache, by updating an
 * existing context, or by building and caching a new one. It then turns the aggregated items into
 * client chart items and stores one intersection holder per point under the report context id
 * through IntersectionDataHelper. Drill-down requests in GetTextOutputReportData resolve the
 * clicked id through IntersectionDataHelper, keyed by the same report context id. GetName and
 * GetDuplicateRows walk dimension parent chains to match rows by name and depth.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.WebPages;
using System.Web.Script.Serialization;
using TorveNor.Design.Flow;
using TorveNor.Design.Report;
using TorveNor.Design.Report.Matrix;
using TorveNor.Design.Report.Service;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.Design.Report.Tiles;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Actions.Common;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;
using Decisions.Models;
using ZalvoVia.MVC.Host.Controllers;
using ZalvoVia.MVC.Host.Models;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Utilities;
using ZalvoVia.Mvc.Host.Controllers;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Models;
using ZalvoVia.Security;

 

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
    public partial class PageController : DecisionsController
    {
        /// <summary>
        /// Returns one ActionsWrapper with Order 1 that holds the global form actions followed by
        /// the folder's actions. When validation fails the result is a plain JSON string rather
        /// than an array, so the client must tell the two shapes apart.
        /// </summary>
        public JsonResult BuildActions(string entityId, string folderId, bool ignoreNavigateAction, bool ignoreNavigateToParent = false, bool navigateInNewWindow = false)
        {
            JavaScriptSerializer json = new JavaScriptSerializer();
            if (string.IsNullOrWhiteSpace(folderId))
            {
                return Json("folderID can not be empty or null", JsonRequestBehavior.AllowGet);
            }
            else if (string.IsNullOrWhiteSpace(entityId))
            {
                return Json("EntityID can not be empty or null", JsonRequestBehavior.AllowGet);
            }
            else
            {
                AbstractUserContext securityToken = ContextHolder.GetCurrentUserContext();
                CommonActionServiceClient serviceClient = ServiceHolder.CommonActionService;
                
                // These are the action types requested for the folder; Global_Form headers can
                // therefore also come back in the folder list.
                EntityActionType[] navigationEntityActionTypes = { EntityActionType.Navigation, EntityActionType.Select, EntityActionType.Global_Form, EntityActionType.SaveData, EntityActionType.Form };
                ActionHeader[] collection = serviceClient.GetActionHeadersForAnyEntity(securityToken, navigationEntityActionTypes, typeof (Folder).FullName, folderId);

                // Non-folder headers always pass, and folder headers pass only when Navigatable
                // differs from ignoreNavigateAction. For example, with ignoreNavigateAction true
                // only non-navigatable folders are kept.
                Predicate<ActionHeader> includeItemsPredicate = s => !s.IsFolder || s.IsFolder && (s.Navigatable != ignoreNavigateAction);
                List<ActionsWrapper> actionsResult = new List<ActionsWrapper>();

                CommonActionServiceClient actionsServiceClient = ServiceHolder.CommonActionService;
                // Global actions are fetched separately, limited to the Global_Form type, for the
                // current user context.
                var globalActions = actionsServiceClient.GetGlobalActionHeaders(ContextHolder.GetCurrentUserContext(), new[] {EntityActionType.Global_Form});
                globalActions = DoActionFiltering(globalActions);

                // The headers are sorted by Category before filtering, and Where keeps that order
                // in the result.
                var currentGlobalActions = collection.OrderBy(a => a.Category).Where(a => includeItemsPredicate(a)).ToArray();
                currentGlobalActions = DoActionFiltering(currentGlobalActions);

                // Global actions come first, then the folder's actions. Nothing is de-duplicated,
                // so a header present in both lists appears twice.
                List<ActionHeader> groupedGlobalActions = new List<ActionHeader>();
                groupedGlobalActions.AddRange(globalActions);
                groupedGlobalActions.AddRange(currentGlobalActions);

                actionsResult.Add(new ActionsWrapper {ActionsHeader = groupedGlobalActions.ToArray(), Order = 1});
                var retVal = actionsResult.ToArray();
                return Json(retVal, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Chooses one of four loading paths: reload after a drill-down, tile drill, cell or
        /// chart-point drill, or a plain paged update. Whatever it loads is rendered through the
        /// _TextOutputData partial, and EmptyResult is returned when nothing loads.
        /// </summary>
        public ActionResult GetTextOutputReportData(TextOutputModel textModel)
        {
            TorveNor.ServiceLayer.Utilities.AbstractUserContext context =
                            ZalvoVia.Security.ContextHolder.GetCurrentUserContext();
            ReportViewServiceClient reportService = ZalvoVia.Mvc.Host.Helpers.ServiceHolder.ReportViewService;
            // Enum.Parse is case-sensitive and throws when outputMode is not a member name of
            // ReportTextOutputType.
            ReportTextOutputType outputType = (ReportTextOutputType)Enum.Parse(typeof(ReportTextOutputType), textModel.outputMode);
            // The grouping configuration and row count built here are used only by the
            // UpdateReportViewInfo paths; the drill paths ignore them.
            var config = this.updateReportConfiguration(textModel.reportId, textModel.reportViewContext,
                textModel.folderId, null, textModel.groupingFields, null, true);
            config.RowsPerPage = textModel.rowPerPage;
            // The client sends a 1-based page index and the service takes a 0-based one, so 3
            // becomes 2, while 0 is left unchanged.
            if (textModel.pageIndex > 0)
            {
                textModel.pageIndex = textModel.pageIndex - 1;
            }
            ReportViewContext viewContext = null;
            if (!textModel.isDrillDownLoaded)
            {
                if (textModel.isDrillForTile && textModel.isDrill && !string.IsNullOrEmpty(textModel.tileType))
                {
                    var tiles = reportService.GetTiles(context,textModel.reportViewContext);
                    var currentTile = tiles.FirstOrDefault(a => a.TileType == textModel.tileType);
                    // A null or empty search key is normalised to an empty string before it goes
                    // to the tile loader.
                    if (string.IsNullOrEmpty(textModel.reportSearchKey))
                    {
                        textModel.reportSearchKey = "";
                    }
                    // When no tile has the requested TileType, viewContext stays null and the
                    // action ends with EmptyResult.
                    if (currentTile != null) viewContext = reportService.LoadReportTileData(context, textModel.reportViewContext, 0, outputType, currentTile.Id, textModel.reportSearchKey);
                }
                else
                {
                    if (textModel.isDrill)
                    {
                        IntersectionData intersection = new IntersectionData();

                        // With an empty id the intersection stays a new, empty IntersectionData
                        // rather than null, so the drill still loads.
                        if (!String.IsNullOrWhiteSpace(textModel.id))
                        {
                            var pieces = textModel.id.Split('_');
                            // An id without an underscore is read as a chart point and is resolved
                            // with the chart series settings. An id such as "r1_c2" splits into
                            // more than one piece and is read as a matrix cell.
                            var idHolderGetter = pieces.Length <= 1 ? 
                                new ChartIntersectionDataHolderGetter(textModel.reportViewContext, textModel.id, new ChartArrayModel
                                {
                                    SeriesName = textModel.ChartAvailableSeriesNames,
                                    UseMatrixAssource = textModel.useMatrixAsSource,
                                    ReportContextId = textModel.reportViewContext,
                                    ChartType = textModel.ChartType
                                }): new IntersectionDataHolderGetter(textModel.reportViewContext, textModel.id, IntersectionDataParentType.Matrix);
                            intersection = IntersectionDataHelper.GetIntersectionDataHolder(idHolderGetter).IntersectionData;
                        }
                        if (intersection != null)
                        {
                            // The raw outputMode string decides the output type here, not the
                            // parsed outputType. Any value other than "Blurb" or "Text" falls back
                            // to DrillDown.
                            switch (textModel.outputMode)
                            {
                                case "Blurb":
                                    viewContext = reportService.LoadReportIntersectionData(context, textModel.reportViewContext, 0, ReportTextOutputType.Blurb, intersection, textModel.useMatrixAsSource);
                                    break;
                                case "Text":
                                    viewContext = reportService.LoadReportIntersectionData(context, textModel.reportViewContext, 0, ReportTextOutputType.Text, intersection, textModel.useMatrixAsSource);
                                    break;
                                default:
                                    viewContext = reportService.LoadReportIntersectionData(context, textModel.reportViewContext, 0, ReportTextOutputType.DrillDown, intersection, textModel.useMatrixAsSource);
                                    break;
                            } 
                        }
                    }
                    else
                    {
                        viewContext = reportService.UpdateReportViewInfo(context, textModel.reportViewContext, config, textModel.pageIndex, outputType);
                    }
                }
            }
            else
            {
                viewContext = reportService.UpdateReportViewInfo(context, textModel.reportViewContext, config, textModel.pageIndex, outputType);
            }
            if (viewContext == null)
            {
                return new EmptyResult();
            }
            ReportViewResult reportView = viewContext.ReportViewResult;
            var items = reportView.TextOutput;
            // The text output is replaced by the result of filtering it with the client's search
            // string.
            items = SearchForTextAnddBlurbReport(reportView.TextOutput, textModel.searchString).ToArray();
            // The view reads these four properties from a dynamic model: the items plus the ids it
            // needs to render them.
            dynamic data = new System.Dynamic.ExpandoObject();
            data.Items = items;
            data.groupNo = textModel.groupNo;
            data.instanceId = textModel.instanceID;
            data.folderId = textModel.folderId;
            
             return View("~/Areas/HtmlPage/Views/Page/_TextOutputData.cshtml", data);
        }
        /// <summary>
        /// ChildActionOnly lets MVC run this only as a child action, through Html.Action or
        /// RenderAction, and never by a direct request.
        /// </summary>
        [ChildActionOnly]
        public ActionResult ShowSilverlight(string folderId, string pageName)
        {
            ViewBag.FolderId = folderId;
            ViewBag.PageName = pageName;
            return PartialView("~/Areas/HtmlPage/Views/Page/SilverlightPageView.cshtml");
        }
        /// <summary>
        /// Walks up the Parent chain and returns the first name found that belongs to a root, sits
        /// at maxlevel, or equals dName. atLevel goes up by one per step, so the caller learns the
        /// depth. For the chain C→B→A with dName "B" and atLevel 1, C does not match, atLevel
        /// becomes 2, and "B" is returned with atLevel 2. An empty dName skips the name test.
        /// </summary>
        private string GetName(DataDimension dataDimension,ref int atLevel,string dName = "", int maxlevel=-1)
        {
            if (dataDimension.Parent == null || (maxlevel != -1 && maxlevel == atLevel) )
                return dataDimension.Name;
            else if(dName!="" && dataDimension.Name == dName)
            {
                return dataDimension.Name;
            }
            else
            {
                atLevel = atLevel + 1;
                var type = dataDimension.GetType();
                // The Parent value is read through reflection on the runtime type's public
                // property named "Parent".
                var dynamicName = GetName(type.GetProperties().Where(p => p.Name == "Parent").FirstOrDefault().GetValue(dataDimension, null) as DataDimension, ref atLevel,dName, maxlevel);
                return dynamicName;
            }
        } 
        /// <summary>
        /// Keeps the rows whose Row chain reaches the given name at exactly depth maxlevel,
        /// counting the row itself as 1. For example, maxlevel 2 keeps the rows whose direct parent
        /// is named name. GetName's own maxlevel stays -1 here, so the walk stops only at a name
        /// match or at a root.
        /// </summary>
        private IntersectionData[] GetDuplicateRows(IntersectionData[] datas, string name,int maxlevel)
        {
            List<IntersectionData> foundedData = new List<IntersectionData>();
            
            foreach (IntersectionData data in datas)
            {
                int row = 1;
                if(GetName(data.Row, ref row, name).Equals(name) && row == maxlevel)
                {
                    foundedData.Add(data);
                }
            }
            return foundedData.ToArray();
        }
        /// <summary>
        /// Only these chart types draw several series; every other type is given just the first
        /// series.
        /// </summary>
        private bool IsMultiseriesChart(ChartType chartType)
        {
            return chartType == ChartType.Clustered_Area ||
                   chartType == ChartType.Clustered_Bar ||
                   chartType == ChartType.Clustered_Column ||
                   chartType == ChartType.Stacked_Bar ||
                   chartType == ChartType.Stacked_Column ||
                   chartType == ChartType.Bar_Line_Combo ||
                   chartType == ChartType.Stacked_Area;
        }
        public JsonResult GetChartArray(ChartArrayModel chartArrayModel)
        {
            // GetChartSeries also writes the resolved context id back into
            // chartArrayModel.ReportContextId, so the Remove and Store calls below use that id,
            // including a newly built one.
            var series = GetChartSeries(chartArrayModel);

            List<IntersectionDataHolder> dataIntersectionHolder = new List<IntersectionDataHolder>();

            if (IsMultiseriesChart(chartArrayModel.ChartType))
            {
                Dictionary<string, List<ChartAggregatedItem>> retval = new Dictionary<string, List<ChartAggregatedItem>>();
                foreach (var kvp in series)
                {
                    // A single holder list is passed by ref to every series, so the holders of all
                    // series are stored together under one context.
                    retval.Add(kvp.Key, GetChartAggregatedItems(kvp.Value, ref dataIntersectionHolder));
                }

                // Remove is called before Store, so the new holders replace the earlier ones for
                // this context instead of merging with them.
                IntersectionDataHelper.Remove(chartArrayModel.ReportContextId);
                IntersectionDataHelper.Store(chartArrayModel.ReportContextId, dataIntersectionHolder);

                DataPair dataResponse = new DataPair(chartArrayModel.ReportContextId, retval.ToArray());
                return new DecisionsJsonResult() { Data = dataResponse, JsonRequestBehavior = JsonRequestBehavior.AllowGet };
            }
            else
            {
                // Only the first key in the dictionary's enumeration order is charted.
                var firstKey = series.Keys.FirstOrDefault();
                if (firstKey != null)
                {
                    var aggregated = series[firstKey];
                    // Grab the aggregated data items and map them to the client model.
                    var retVal = GetChartAggregatedItems(aggregated, ref dataIntersectionHolder);

                    IntersectionDataHelper.Remove(chartArrayModel.ReportContextId);
                    IntersectionDataHelper.Store(chartArrayModel.ReportContextId, dataIntersectionHolder);

                    DataPair dataResponse = new DataPair(chartArrayModel.ReportContextId, retVal.ToArray());
                    return new DecisionsJsonResult() {Data = dataResponse, JsonRequestBehavior = JsonRequestBehavior.AllowGet};
                }
                else
                {
                    // When there are no series, the response is an empty JSON string rather than a
                    // DataPair.
                    return Json(string.Empty, JsonRequestBehavior.AllowGet);
                }  
            }
        }

        /// <summary>
        /// Returns the aggregated items grouped by series name, or null when no report view context
        /// could be obtained.
        /// </summary>
        public static Dictionary<string, List<AggregatedDataItem>> GetChartSeries(ChartArrayModel chartArrayModel)
        {
            var updateConfig = new ReportViewConfiguration();
            AbstractUserContext context = ContextHolder.GetCurrentUserContext();
            if (chartArrayModel.GroupingField != null)
            {
                updateConfig.Groups = chartArrayModel.GroupingField.ToArray();
            }
            ReportViewContext viewInfo;
            if (!String.IsNullOrWhiteSpace(chartArrayModel.ReportContextId))
            {
                var controlDataModel = ControlDataCache.GetControlData(chartArrayModel.ReportContextId);
                if (controlDataModel != null)
                {
                    // The cached model is cast directly, so an entry whose Model is not a
                    // ReportContextInfo throws InvalidCastException.
                    var reportContextInfo = (ReportContextInfo)controlDataModel.Model;
                    viewInfo = reportContextInfo.ReportViewContext;
                }
                else
                {
                    // On a cache miss the existing context is updated with the grouping
                    // configuration, page 0 and Text output, and the result is not cached here.
                    viewInfo =
                        ServiceHolder.ReportViewService.UpdateReportViewInfo(context, chartArrayModel.ReportContextId,
                            updateConfig, 0, ReportTextOutputType.Text);
                }
            }
            else
            {
                // Without a context id, a new context is built from ReportId, FoldeId and
                // OldContextId and cached under its new ContextId. Later calls for that context
                // then take the cache path.
                viewInfo = ServiceHolder.ReportViewService.BuildReportViewInfo(context,
                    chartArrayModel.ReportId, chartArrayModel.FoldeId, chartArrayModel.OldContextId, "", updateConfig, 0,
                    ReportTextOutputType.Text);

                ControlDataCache.Store(viewInfo.ContextId, new ControlDataModel
                {
                    Model = new ReportContextInfo(viewInfo),
                    FolderId = chartArrayModel.FoldeId
                });
            }
            if(viewInfo == null) return null;
            chartArrayModel.ReportContextId = viewInfo.ContextId;

            string outputname = null;
            bool rowDimension = false;
            // The first FieldsDefinition entry wins when there is one; otherwise the model's own
            // OutputName and IsFromRowDimension are used.
            if (chartArrayModel.FieldsDefinition != null && chartArrayModel.FieldsDefinition.Length > 0)
            {
                outputname = chartArrayModel.FieldsDefinition[0].OutputName;
                rowDimension = chartArrayModel.FieldsDefinition[0].IsFromRowDimension;
            }
            else
            {
                outputname = chartArrayModel.OutputName;
                rowDimension = chartArrayModel.IsFromRowDimension;
            }

            // The output name and row orientation matter only for the matrix source; the other
            // source reads the aggregation data directly.
            ChartSource source = chartArrayModel.UseMatrixAssource
                ? new ChartSource(
                    ServiceHolder.ReportViewService.ComputeReportViewInfoMatrix(context, viewInfo.ContextId),
                    outputname,
                    rowDimension)
                : new ChartSource(viewInfo.ReportAggregationData);
            var measures = chartArrayModel.GetSeries();
            string[] series = null;
            if(!string.IsNullOrWhiteSpace(chartArrayModel.SeriesName))
            {
                // Series names are separated by "|~|" and empty entries are dropped, so
                // "Sales|~||~|Cost" becomes ["Sales", "Cost"].
                series = chartArrayModel.SeriesName.Split(new[] { "|~|" }, StringSplitOptions.RemoveEmptyEntries);
            } 
            // Null series or measure lists are passed on as empty arrays.
            return source.GetItems(series ?? new string[0], measures ?? new string[0]);
        }

        /// <summary>
        /// Converts each item for the client and records a holder of type Chart under the item's
        /// IntersectionDataKey, so a later drill can find the clicked point. A null source returns
        /// null and leaves the list unchanged.
        /// </summary>
        private List<ChartAggregatedItem> GetChartAggregatedItems(IEnumerable<AggregatedDataItem> source, ref List<IntersectionDataHolder> intersectionDataHolder)
        {
            if (source == null)
            {
                return null;
            }

            var result = new List<ChartAggregatedItem>();
            foreach (var item in source)
            {
                var chartItem = new ChartAggregatedItem(item);
                result.Add(chartItem);

                intersectionDataHolder.Add(new IntersectionDataHolder
                {
                    CellId = chartItem.IntersectionDataKey,
                    IntersectionData = item.Intersection,
                    IntersectionDataParentType = IntersectionDataParentType.Chart
                });
            }

            return result;
        }

    }
}
