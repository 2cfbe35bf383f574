/*
 * Serves the partial views that show report output inside a page: the group-action menu for the
 * entities selected in a datagrid, text, blurb or HTML report items filtered by a search string, a
 * mobile text list, and cell-based report output. The text and cell actions work the same way.
 * They turn the incoming 1-based page index into a 0-based one and build a view configuration with
 * updateReportConfiguration. Then they build a new report view context, refresh the existing one
 * by its id, or update it when a drill-down is already loaded. The context id is written back into
 * the model or ViewData so the rendered view can send it on the next request. Services come from
 * ServiceHolder and the current user from ContextHolder.
 */
namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
    using TorveNor.ServiceLayer.Actions;
    using TorveNor.Design.Report;
    using TorveNor.Design.Report.Matrix;
    using TorveNor.Design.Report.Service.Comunication;
    using TorveNor.ServiceLayer.Services.Folder;
    using TorveNor.ServiceLayer.Utilities;

    using Decisions.Models;
    using ZalvoVia.Mvc.Host.Controllers;
    using ZalvoVia.Mvc.Host.Helpers;
    using ZalvoVia.Mvc.Host.Models;
    using ZalvoVia.Mvc.Host.Utilities;
    using ZalvoVia.Security;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Web.Mvc;
    using System.Web.Script.Serialization;

    using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;

    public partial class PageController : DecisionsController
    {
        /// <summary>
        /// entityTypeAndIds is a JSON array of EntityTypeAndId objects. The actions returned for
        /// those entities are grouped by category and sorted by category. Within each category they
        /// are sorted by Order, then by Name, and the result is flattened into one list. For
        /// example, category "B" holding actions with Order 2 and 1 and category "A" holding one
        /// action gives A1, B1, B2.
        /// </summary>
        public ActionResult GetDatagridGroupActions(string entityTypeAndIds, string instanceId, string menuType = "groupActionsMenu")
        {
            var service = ServiceHolder.FolderService;
            var userContext = ContextHolder.GetCurrentUserContext();
            EntityTypeAndId[] entityTypeIds = new JavaScriptSerializer().Deserialize<EntityTypeAndId[]>(entityTypeAndIds); 
            // The action-type argument is a one-element array that holds the default value of
            // EntityActionType.
            var groupActions = service.GetGroupActionsForEntities(userContext,
                new EntityActionType[1], entityTypeIds);
            var groups = groupActions
                .GroupBy(a => a.Action.Category)
                .OrderBy(g => g.Key)
                .Select(g => new { Key = g.Key, Actions = g });
            var allActions = new List<BaseActionType>();
            foreach (var group in groups)
            {
                foreach (var a in group.Actions.OrderBy(a => a.Action.Order).ThenBy(a => a.Action.Name))
                {
                    // This sets ActionGroupName on the action objects returned by the service,
                    // using the group action's Name followed by " ChangeGroupData".
                    a.Action.ActionGroupName = a.Name + " ChangeGroupData";
                    allActions.Add(a.Action);
                }
            }
            var actionsToDisplay = new EntityDescriptionAndActions();            
            actionsToDisplay.Actions = allActions.ToArray();
            this.ViewBag.IsGroupActions = true;
            this.ViewBag.ReportInsatnceID = instanceId;
            this.ViewBag.ShowDescription = false;
            this.ViewBag.MenuType = menuType;
            // Guid.ToString() in its default format has hyphens and no braces, so after the
            // replacements the id is 32 hex characters.
            this.ViewBag.MenuInstanceID = Guid.NewGuid().ToString().Replace("{", "").Replace("}", "").Replace("-","");
            this.ViewBag.EntityInof = entityTypeIds;
            // Only the first entity's type name and id reach ViewData, and an empty array leaves
            // both keys unset.
            if (entityTypeIds.Length > 0)
            {
                ViewData["EntityTypeName"] = entityTypeIds[0].EntityTypeName;
                ViewData["ActionEntityID"] = entityTypeIds[0].EntityId;
            }
            return View("~/Areas/HtmlPage/Views/Page/_ActionsAndDescription.cshtml", actionsToDisplay);
        }
        

        /// <summary>
        /// Picks one of five ways to get a ReportViewContext, in this order. If a drill-down is
        /// already loaded it updates the context. A drill with a TileID loads tile data. A drill on
        /// a chart point or matrix cell loads intersection data. A drill with no intersection data
        /// builds the full report. Otherwise it builds or refreshes the report. The chosen text
        /// output is then filtered by searchString and rendered.
        /// </summary>
        public ActionResult GetTextReportOutput(TextOutputModel textModel)
        {
            var userContext = ContextHolder.GetCurrentUserContext();

            // The client sends a 1-based page, so 3 becomes 2 here. A value of 0 or below is left
            // unchanged.
            if (textModel.pageIndex > 0)
            {
                textModel.pageIndex -= 1;
            }

            var viewService = ServiceHolder.ReportViewService;
            // This view info is used only at the end, where its DefaultTextViewGroupName becomes
            // the view name.
            ReportViewInfo reportViewInfo = viewService.GetReportViewInfo(ContextHolder.GetCurrentUserContext(), textModel.reportId);

            // Enum.Parse is case-sensitive and throws ArgumentException when outputMode is not a
            // member name of ReportTextOutputType.
            ReportTextOutputType reportTextOutputType = (ReportTextOutputType)Enum.Parse(typeof(ReportTextOutputType), textModel.outputMode);

            // The configuration comes from the report, context, folder and grouping fields. Paging
            // and rows per page are applied on top of it.
            ReportViewConfiguration viewConfig = updateReportConfiguration(textModel.reportId, textModel.reportViewContext, textModel.folderId, null, textModel.groupingFields, null, true);

            // When usePaging is false, the configuration keeps the UsePaging value it already had,
            // so this line can only switch paging on.
            if (textModel.usePaging)
                viewConfig.UsePaging = true; //--This will turn on the paging in the report view.
            viewConfig.RowsPerPage = textModel.rowPerPage; //--Number of rows per page.

            ReportViewContext viewContext = null;
            ReportViewResult result = null;
            if (!textModel.isDrillDownLoaded)
            {
                if (textModel.isDrill && !string.IsNullOrEmpty(textModel.TileID))
                {
                    // Tile drill-downs always load page 0 and pass reportSearchKey along with the
                    // tile id.
                    viewContext = viewService.LoadReportTileData(userContext, textModel.reportViewContext, 0, reportTextOutputType, textModel.TileID, textModel.reportSearchKey);
                }
                else
                {
                    if (textModel.isDrill)
                    {
                        IntersectionData intersectionData = null;
                        if (!string.IsNullOrWhiteSpace(textModel.id))
                        {
                            // An id containing "chart_unique_path" marks a chart data point. Any
                            // other id is read as a matrix cell.
                            bool isChartPath = textModel.id.Contains("chart_unique_path");
                            IntersectionDataHolderGetter idhGetter;
                            if (isChartPath)
                            {
                                //value has special path for chart data points drill-downs
                                List<string> GroupingField=null;
                                if (!string.IsNullOrWhiteSpace(textModel.groupingFields)) {
                                    // A comma-separated list such as "Region,Year" becomes
                                    // ["Region","Year"]. The parts are not trimmed, so "Region,
                                    // Year" gives " Year".
                                    GroupingField = textModel.groupingFields.Split(',').ToList();
                                }
                                ChartArrayModel chartModel = new ChartArrayModel() { AvailabelSeriesName = textModel.ChartAvailableSeriesNames, UseMatrixAssource = textModel.useMatrixAsSource, ReportContextId = textModel.reportViewContext, ChartType= textModel.ChartType,GroupingField= GroupingField };
                                idhGetter = new ChartIntersectionDataHolderGetter(textModel.reportViewContext, textModel.id, chartModel);
                            }
                            else
                            {
                                idhGetter = new IntersectionDataHolderGetter(textModel.reportViewContext, textModel.id, IntersectionDataParentType.Matrix);
                            }

                            // When the holder has no IntersectionData, the code below falls back
                            // to building the whole report instead of loading intersection data.
                            IntersectionDataHolder idh = IntersectionDataHelper.GetIntersectionDataHolder(idhGetter);
                            intersectionData = idh.IntersectionData;
                        }

                        if (intersectionData != null)
                        {
                            // Only the exact strings "Blurb" and "Text" select those output types.
                            // Any other outputMode loads HTML, and page 0 is always requested
                            // here.
                            switch (textModel.outputMode)
                            {
                                case "Blurb":
                                    viewContext = viewService.LoadReportIntersectionData(userContext, textModel.reportViewContext, 0, ReportTextOutputType.Blurb, intersectionData, textModel.useMatrixAsSource);
                                    break;
                                case "Text":
                                    viewContext = viewService.LoadReportIntersectionData(userContext, textModel.reportViewContext, 0, ReportTextOutputType.Text, intersectionData, textModel.useMatrixAsSource);
                                    break;
                                default:
                                    viewContext = viewService.LoadReportIntersectionData(userContext, textModel.reportViewContext, 0, ReportTextOutputType.Html, intersectionData, textModel.useMatrixAsSource);
                                    break;
                            }
                        }
                        else
                        {
                            switch (textModel.outputMode)
                            {
                                case "Blurb":
                                    // Here the already 0-based index is passed on as is, so index
                                    // 2 loads page 2 and index 0 loads page 0.
                                    viewContext = viewService.BuildReportViewInfo(userContext, textModel.reportId, textModel.folderId, null, null, viewConfig, textModel.pageIndex, ReportTextOutputType.Blurb);
                                    break;
                                case "Text":
                                    viewContext = viewService.BuildReportViewInfo(userContext, textModel.reportId, textModel.folderId, null, null, viewConfig, textModel.pageIndex, ReportTextOutputType.Text);
                                    break;
                                default:
                                    viewContext = viewService.BuildReportViewInfo(userContext, textModel.reportId, textModel.folderId, null, null, viewConfig, textModel.pageIndex, ReportTextOutputType.Html);
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // With no context id yet, a new context is built and its id is stored in
                        // the model, so the next request refreshes this context instead of
                        // building another.
                        if (string.IsNullOrWhiteSpace(textModel.reportViewContext))
                        {
                            viewContext = viewService.BuildReportViewInfo(userContext, textModel.reportId, textModel.folderId, null, null, viewConfig, textModel.pageIndex, reportTextOutputType);
                            textModel.reportViewContext = viewContext.ContextId;
                        }
                        else
                        {
                            viewContext = viewService.RefreshReportData(userContext, textModel.reportViewContext, viewConfig, textModel.pageIndex, reportTextOutputType);
                        }
                    }
                }
            }
            else
            {
                // When a drill-down is already loaded, the existing context is updated with the
                // new configuration and page instead of being rebuilt.
                viewContext = viewService.UpdateReportViewInfo(userContext, textModel.reportViewContext, viewConfig, textModel.pageIndex, reportTextOutputType);
            }

            // The context id is written back in every branch that returns a context, so the view
            // always gets the id the service last used.
            if (viewContext != null)
            {
                result = viewContext.ReportViewResult;
                textModel.reportViewContext = viewContext.ContextId;
            }
            var commonItems = new List<ReportTextOutput>();
            // TextOutput is preferred, and BlurbOutput is used only when TextOutput is null. With
            // no result, or both null, the search gets null and returns an empty list.
            ReportTextOutput[] outputText = ((result != null && result.TextOutput != null) ? result.TextOutput : ((result != null && result.BlurbOutput != null) ? result.BlurbOutput : null));
            commonItems = SearchForTextAnddBlurbReport(outputText, textModel.searchString);
            ViewData["outputMode"] = textModel.outputMode;
            ViewData["reportId"] = textModel.reportId;
            ViewData["folderId"] = textModel.folderId;
            ViewData["groupNo"] = textModel.groupNo;
            ViewData["NoDataMessage"] = textModel.NoDataMessage;
            // Each summary flag is true when its mode was requested, even if the context reports
            // no summary of that kind.
            ViewData["hasBlurbSummary"] = reportTextOutputType == ReportTextOutputType.Blurb || viewContext.HasBlurbSummary;
            ViewData["hasTextSummary"] = reportTextOutputType == ReportTextOutputType.Text || viewContext.HasTextSummary;

            // The page index goes back to 1-based for display, so PageIndex 2 is shown as page 3.
            // The anonymous object is turned into an expando so the view can read it dynamically.
            return View(ZalvoVia.Mvc.Host.Helpers.Helpers.GetView("~/Areas/HtmlPage/Views/Page/_TextReportItemsView.cshtml"), new
                {
                    instanceID = textModel.instanceID,
                    userContext = userContext,
                    minPrimaryActions = textModel.minPrimaryActions,
                    minSecondaryActions = textModel.minSecondaryActions,
                    showActionBar = textModel.showActionBar,
                    folderId = textModel.folderId,
                    items = commonItems.ToArray(),
                    columnToDisplay = textModel.columnToDisplay,
                    viewName = reportViewInfo.DefaultTextViewGroupName,
                    reportViewContext = textModel.reportViewContext,
                    currentPageIndex = viewContext.PageIndex+1,
                    pageCount = viewContext.PageCount,
                    reportResultCount = result.RowCount
                }.ToExpando());
        }

        /// <summary>
        /// Skips items whose ItemText is null. With a non-blank search string, it keeps only items
        /// whose text contains that string, compared ordinally and ignoring case. With a blank
        /// search string, it keeps all remaining items. Kept items have their &lt;img ...&gt; tags
        /// removed in place, which changes the objects passed in. For example, "Sales &lt;img
        /// src='a'&gt; North" searched with "north" is kept as "Sales  North".
        /// </summary>
        public List<ReportTextOutput> SearchForTextAnddBlurbReport(ReportTextOutput[] text, string searchingString)
        {
            var commonItems = new List<ReportTextOutput>();
            if (text != null)
            {
                foreach (var item in text)
                {
                    if (item.ItemText != null)
                    {
                        if (!string.IsNullOrWhiteSpace(searchingString))
                        {
                            if (item.ItemText.IndexOf(searchingString, StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                // The non-greedy pattern stops at the first '>', and '.' does not
                                // match a newline, so an img tag split across lines is not
                                // removed.
                                item.ItemText = Regex.Replace(item.ItemText, @"<img.*?>", string.Empty, RegexOptions.IgnoreCase);
                                commonItems.Add(item);
                            }
                        }
                        else
                        {
                            item.ItemText = Regex.Replace(item.ItemText, @"<img.*?>", string.Empty, RegexOptions.IgnoreCase);
                            commonItems.Add(item);
                        }
                    }
                }
            }
            return commonItems;
        }

        /// <summary>
        /// Throws ArgumentNullException for a null model. The report, context, folder and component
        /// ids come from TileDrillDownModel when one is present, and from the model's own fields
        /// otherwise.
        /// </summary>
        public ActionResult GetTextOutputMobile(ReportViewerPartCompactModel textOutputMobile)
        {
            if (textOutputMobile == null)
            {
                throw new ArgumentNullException("textOutputMobile");
            }

            string reportContextId;
            string reportId;
            string componentId;
            string tileName = null;

            // different source for drilling and the non-drilling chart report
            string drillDownFolderId = null;
            if (textOutputMobile.TileDrillDownModel != null)
            {
                reportContextId = textOutputMobile.TileDrillDownModel.ReportContextId;
                reportId = textOutputMobile.TileDrillDownModel.ReportId;
                // folder id
               drillDownFolderId = textOutputMobile.TileDrillDownModel.FolderId;
                componentId = textOutputMobile.TileDrillDownModel.ComponentId;
                tileName = textOutputMobile.TileDrillDownModel.TileName;
            }
            else
            {
                reportContextId = textOutputMobile.ContextId;
                reportId = textOutputMobile.ReportId;
                // folder id
                if (textOutputMobile.ReportViewerPart != null)
                  drillDownFolderId = string.IsNullOrWhiteSpace(textOutputMobile.FolderId) ? textOutputMobile.ReportViewerPart.DefaultFolderID : textOutputMobile.FolderId;
                componentId = textOutputMobile.InstanceId;
            }

            ReportViewContext viewContext = null;
            // A view context supplied in the model is used as is, and no service call is made.
            if (textOutputMobile.ReportViewContext == null)
            {
                var userContext = ContextHolder.GetCurrentUserContext();
                if (textOutputMobile.TileDrillDownModel != null)
                {
                    // Tile data for mobile is always page 0 in Text mode, keyed by the tile id and
                    // tile name.
                    viewContext = ServiceHolder.ReportViewService.LoadReportTileData(userContext, reportContextId, 0,
                        ReportTextOutputType.Text, textOutputMobile.TileDrillDownModel.TileId, tileName);
                }
                else
                {
                    // Stays null when the viewer part has no UsePaging value, and is then passed
                    // to the service as null.
                    ReportViewConfiguration viewConfig = null;
                    // When UsePaging has a value, that value decides paging, with 50 rows per
                    // page.
                    if (textOutputMobile.ReportViewerPart != null && textOutputMobile.ReportViewerPart.UsePaging.HasValue)
                    {
                        viewConfig = new ReportViewConfiguration()
                        {
                            UsePaging = textOutputMobile.ReportViewerPart.UsePaging.Value,
                            RowsPerPage = 50 // default number of rows per page
                        };
                    }
                    viewContext = string.IsNullOrWhiteSpace(reportContextId)
                        ? ServiceHolder.ReportViewService.BuildReportViewInfo(userContext, reportId, drillDownFolderId,
                            null, null, viewConfig, 0, ReportTextOutputType.Text) // In the first time, we create a view context
                        : ServiceHolder.ReportViewService.RefreshReportData(userContext, reportContextId, viewConfig, 0,
                            ReportTextOutputType.Text); // Use existed view context 
                }
            }
            else
            {
                // The view context is taken from the model without any service call.
                viewContext = textOutputMobile.ReportViewContext;
            }

            // model is used to supply the "_TextReportItemsView.mobile.cshtml" to renderer
            TextOutputMobileModel model = new TextOutputMobileModel(componentId, drillDownFolderId, reportId, viewContext.ReportViewResult.TextOutput, viewContext.DefaultTextViewGroupName);
            // The model built above carries the component id, folder id, report id, the context's
            // text output and its default text view group name.
            return View("~/Areas/HtmlPage/Views/Page/_TextReportItemsView.mobile.cshtml", model);
        }

        /// <summary>
        /// Gets the context the same way as the non-drill text path, with no tile or intersection
        /// handling. If no context comes back, it loads the report data by context id instead. Each
        /// returned cell becomes a Data IntersectionTemplate that shares the report's table
        /// template.
        /// </summary>
        public ActionResult GetCellReportOutput(TextOutputModel textModel)
        {
            var userContext = ContextHolder.GetCurrentUserContext();

            if (textModel.pageIndex > 0)
            {
                textModel.pageIndex -= 1;
            }
            // Like the text action, this throws when outputMode is not a member name of
            // ReportTextOutputType.
            ReportTextOutputType reportTextOutputType = (ReportTextOutputType)Enum.Parse(typeof(ReportTextOutputType), textModel.outputMode);

            ReportViewConfiguration viewConfig = updateReportConfiguration(textModel.reportId, textModel.reportViewContext, textModel.folderId, null, textModel.groupingFields, null, true);
            viewConfig.RowsPerPage = textModel.rowPerPage;
            if (textModel.usePaging)
                viewConfig.UsePaging = true; //--This will turn on the paging in the report view.
            ReportViewContext viewContext = null;
            var viewService = ServiceHolder.ReportViewService;
            if (!textModel.isDrillDownLoaded)
            {
                if (string.IsNullOrWhiteSpace(textModel.reportViewContext))
                {
                    viewContext = viewService.BuildReportViewInfo(userContext, textModel.reportId, textModel.folderId, null, null, viewConfig, textModel.pageIndex, reportTextOutputType);
                    // The new context id is kept in the model so the ViewData below passes it to
                    // the view for later paging.
                    textModel.reportViewContext = viewContext.ContextId;
                }
                else
                {
                    viewContext = viewService.RefreshReportData(userContext, textModel.reportViewContext, viewConfig, textModel.pageIndex, reportTextOutputType);
                }
            }
            else
            {
                viewContext = viewService.UpdateReportViewInfo(userContext, textModel.reportViewContext, viewConfig, textModel.pageIndex, reportTextOutputType);
            }

            ReportViewResult result = null;
            if (viewContext != null)
            {
                result = viewContext.ReportViewResult;
            }
            else
            {
                // This fallback loads by the context id in the model, using the same 0-based page
                // index and output type.
                result = viewService.LoadReportData(ContextHolder.GetCurrentUserContext(), textModel.reportViewContext, textModel.pageIndex, reportTextOutputType);
            }
            ReportCells cells = result.ReportCells;
            List<IntersectionTemplate> data = new List<IntersectionTemplate>();
            // Missing or empty cells render the view with an empty array.
            if (cells != null && cells.Cells != null && cells.Cells.Any())
            {
                foreach (var cell in cells.Cells)
                {
                    var intersection = new IntersectionTemplate();
                    intersection.IntersectionType = IntersectionType.Data;
                    // Each cell keeps its own actions, data and row colors, while the table
                    // template is shared across all cells.
                    intersection.TableTemplate = cells.Template;
                    intersection.Actions = cell.Actions;
                    intersection.Values = cell.CellData;
                    intersection.RowColors = cell.RowColors;
                    data.Add(intersection);
                }
            }
            // The context id goes to the view through ViewData so later requests can reuse the
            // same report context.
            ViewData["instanceid"] = textModel.instanceID;
            ViewData["reportViewContextId"] = textModel.reportViewContext;
            ViewData["outputMode"] = textModel.outputMode;
            ViewData["reportId"] = textModel.reportId;
            ViewData["folderId"] = textModel.folderId;
            ViewData["groupNo"] = textModel.groupNo;
            ViewData["NoDataMessage"] = textModel.NoDataMessage;
            ViewData["showCellActionBar"] = textModel.showCellActionBar;

            return View("~/Areas/HtmlPage/Views/Page/_CellReportOutputView.cshtml", data.ToArray());
        }
    }
}
