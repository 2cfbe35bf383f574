/*
 * Serves the partial views that show a report as text, blurb or cells, and handles saving a report
 * definition. Each render action picks a loading path from flags on the model in a fixed order:
 * update, then refresh, then drill-down, then a plain load. It then filters the text or blurb
 * output by the search key and passes the ReportContextInfo to a Razor view. ChangeTextGroup and
 * OnSaveReport both read ControlDataCache by report context id to reuse the stored context. After
 * saving, OnSaveReport rebuilds grid view info through the report view service and reloads the
 * report with LoadReport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Dynamic;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.ServiceLayer.Utilities;
using ZalvoVia.Security;
using ZalvoVia.Mvc.Host.Attributes;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using ZalvoVia.Mvc.Host.Models;
using ZalvoVia.Mvc.Host.Controllers;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
    public partial class PageController : DecisionsController
    {
        [CompressContent]
        public ActionResult RenderTextView(LoadReportDataModel model)
        {
            ReportContextInfo reportContextInfo = null;
            // The flags are tested in this order, so a model with both IsUpdateReport and
            // IsRefresh set takes the update path. Only the final fallback passes the model
            // without a ReportTextOutputType.
            if (model.IsUpdateReport)
            {
                reportContextInfo = UpdateReportData(model,ReportTextOutputType.Text);
            }
            else if (model.IsRefresh)
            {
                reportContextInfo = RefreshReportData(model, ReportTextOutputType.Text);
            }
            else if (model.IsDrillDown)
            {
                reportContextInfo = LoadReportWithIntersectionData(model.PageIndex, model.ReportContextId, ReportTextOutputType.Text);
            }
            else
            {
                reportContextInfo = LoadReportdata(model);
            }

            // Replaces the text output with the items matched by the search key; ToArray turns the
            // filtered sequence into the array stored on the result.
            reportContextInfo.ReportViewResult.TextOutput = SearchForTextAnddBlurbReport(reportContextInfo.ReportViewResult.TextOutput, model.SearchKey).ToArray();
            // The folder id goes onto the view context before the cache update, so the context
            // handed to UpdateReportViewerCache carries the folder of this request.
            reportContextInfo.ReportViewContext.FolderId = model.FolderId;

            // When the cache update returns null, the locally loaded context is kept, so the view
            // still receives it as its model.
            reportContextInfo = UpdateReportViewerCache(model.FolderId,model.ReportContextId,reportContextInfo.ReportViewContext) ?? reportContextInfo;

            ViewBag.InstanceId = model.InstanceId;
            // The current text group number reaches the view under the lower-case key groupNo.
            ViewBag.groupNo = model.TextGroupNo;
            ViewBag.NoDataMessage = "No data to display";
            return View("~/Areas/HtmlPage/Views/Page/_ReportTextView.cshtml", reportContextInfo);
        }

        /// <summary>
        /// Unlike the render actions, this checks the cached control data before drill-down and
        /// never looks at IsRefresh. For example, a request with IsDrillDown set whose context id
        /// is cached reuses the cached ReportContextInfo without loading again; only IsUpdateReport
        /// overrides the cache.
        /// </summary>
        public ActionResult ChangeTextGroup(LoadReportDataModel model, int groupNo)
        {
            ReportContextInfo tempContext = null;

            ControlDataModel controlData = ControlDataCache.GetControlData(model.ReportContextId);

            if (model.IsUpdateReport)
            {
                tempContext = UpdateReportData(model, ReportTextOutputType.Text);
            }
            else if (controlData != null)
            {
                tempContext = (ReportContextInfo)controlData.Model;
            }
            else if (model.IsDrillDown)
            {
                tempContext = LoadReportWithIntersectionData(model.PageIndex, model.ReportContextId, ReportTextOutputType.Text);
            }
            else
            {
                // Only this fallback path writes the output type onto the model before the plain
                // load.
                model.ReportOutputType = "Text";
                tempContext = LoadReportdata(model);
            }



            // The expando carries the items, group number, instance id and folder id to the
            // partial view under these exact member names.
            dynamic dynamicObj = new ExpandoObject();

            // Any missing link in the chain gives an empty Items list instead of null, so the view
            // always has a collection to enumerate.
            if (tempContext != null && tempContext.ReportViewContext != null && tempContext.ReportViewContext.ReportViewResult != null)
            {
                dynamicObj.Items = SearchForTextAnddBlurbReport(tempContext.ReportViewContext.ReportViewResult.TextOutput, model.SearchKey).ToArray();
            }
            else
            {
                dynamicObj.Items = new List<ReportTextOutput>();
            }

            dynamicObj.groupNo = groupNo;
            dynamicObj.instanceId = model.InstanceId;
            dynamicObj.folderId = model.FolderId;

            return View("~/Areas/HtmlPage/Views/Page/_TextOutputData.cshtml", dynamicObj);
        }

        /// <summary>
        /// Same dispatch as the text view but with HTML output. It filters BlurbOutput, and it
        /// neither sets FolderId nor updates the viewer cache.
        /// </summary>
        public ActionResult RenderBlurbView(LoadReportDataModel model)
        {
            ReportContextInfo reportContextInfo = null;
            if (model.IsUpdateReport)
            {
                reportContextInfo = UpdateReportData(model,ReportTextOutputType.HTML);
            }
            else if (model.IsRefresh)
            {
                reportContextInfo = RefreshReportData(model, ReportTextOutputType.HTML);
            }
            else if (model.IsDrillDown)
            {
                reportContextInfo = LoadReportWithIntersectionData(model.PageIndex, model.ReportContextId, ReportTextOutputType.HTML);
            }
            else
            {
                reportContextInfo = LoadReportdata(model);
            }
            reportContextInfo.ReportViewResult.BlurbOutput = SearchForTextAnddBlurbReport(reportContextInfo.ReportViewResult.BlurbOutput, model.SearchKey).ToArray();
            ViewBag.InstanceId = model.InstanceId;
            ViewBag.NoDataMessage = "No data to display";
            ViewBag.ShowActionBar = model.ShowActionBar;
            return View("~/Areas/HtmlPage/Views/Page/_ReportBlurbView.cshtml", reportContextInfo);
        }


        /// <summary>
        /// Same dispatch with Cells output; the cells result is rendered as loaded, with no
        /// search-key filtering.
        /// </summary>
        [CompressContent]
        public ActionResult RenderCellsView(LoadReportDataModel model)
        {
            ReportContextInfo reportContextInfo = null;
            if (model.IsUpdateReport)
            {
                reportContextInfo = UpdateReportData(model,ReportTextOutputType.Cells);
            }
            else if (model.IsRefresh)
            {
                reportContextInfo = RefreshReportData(model, ReportTextOutputType.Cells);
            }
            else if (model.IsDrillDown)
            {
                reportContextInfo = LoadReportWithIntersectionData(model.PageIndex, model.ReportContextId, ReportTextOutputType.Cells);
            }
            else
            {
                reportContextInfo = LoadReportdata(model);
            }

            ViewBag.InstanceId = model.InstanceId;
            ViewBag.NoDataMessage = "No data to display";
            ViewBag.ShowActionBar = model.ShowActionBar;
            return View("~/Areas/HtmlPage/Views/Page/_ReportCellsView.cshtml", reportContextInfo);
        }

        /// <summary>
        /// Copies every argument into ViewData under the keys the save dialog reads. displayMode
        /// defaults to "OutSide" and defaultFolderId to an empty string when the caller omits them.
        /// </summary>
        public ActionResult OpenSaveReportDefinitionDialog(string reportId, string defaultReportId, string folderId, string instanceId, string componentId, string allowReportSelection, string outputOption, string reportName, string reportContextId, string displayMode = "OutSide", string defaultFolderId = "")
        {
            ViewData["ReportId"] = reportId;
            ViewData["FolderId"] = folderId;
            ViewData["ComponentId"] = componentId;
            ViewData["InstanceId"] = instanceId;
            ViewData["ReportName"] = reportName;
            ViewData["AllowReportSelection"] = allowReportSelection;
            ViewData["DisplayMode"] = displayMode;
            ViewData["OutputOption"] = outputOption;
            ViewData["DefaultReportId"] = defaultReportId;
            ViewData["DefaultFolderId"] = defaultFolderId;
            ViewData["ReportContextId"] = reportContextId;
            return View("~/Areas/HtmlPage/Views/Page/_SaveReportDialog.cshtml");
        }

        public ActionResult OnSaveReport(ReportViewModel model, string ReportName, string saveReportMode, string ReportContextId)
        {
            // The report id falls back to DefaultReportID when ReportID is blank or whitespace.
            // The folder id falls back to DefaultFolderID the same way when ReportID is blank.
            string defaultReportID = !String.IsNullOrWhiteSpace(model.ReportID) ? model.ReportID : model.DefaultReportID;
            // The folder choice depends on ReportID, not FolderId. So a set ReportID with a blank
            // FolderId keeps the blank folder rather than DefaultFolderID.
            string defaultFolderID = !String.IsNullOrWhiteSpace(model.ReportID) ? model.FolderId : model.DefaultFolderID;

            AbstractUserContext userContext = ContextHolder.GetCurrentUserContext();
            // Enum.Parse is case-sensitive here and throws for an unknown name. A numeric string
            // parses even if it matches none of the three cases below, and then nothing is saved.
            SaveReportMode saveMode = (SaveReportMode)Enum.Parse(typeof(SaveReportMode), saveReportMode);
            ReportViewContext reportViewContext = null;
            // With cached data, the live view context, including its Configuration, is what gets
            // saved. Without it, a new context carrying only the context id is sent to the
            // service.
            ControlDataModel controlData = ControlDataCache.GetControlData(ReportContextId);
            if (controlData != null)
            {
                var reportContextInfo = (ReportContextInfo)controlData.Model;
                reportViewContext = reportContextInfo.ReportViewContext;
            }
            else
            {
                reportViewContext = new ReportViewContext();
                reportViewContext.ContextId = ReportContextId;
            }

            // Only the two save-as cases assign this, so an overwrite leaves the fallback ids in
            // place for the reload.
            ReportViewContext reportViewInfo = null;
            switch (saveMode)
            {
                case SaveReportMode.OverrideCurrentReport:
                    SaveReportDefinition(reportViewContext);
                    break;
                case SaveReportMode.SaveAsInSharedFolder:
                    reportViewInfo = SaveAsReportDefinition(reportViewContext, ReportName, true);
                    break;
                case SaveReportMode.SaveAsMyCopy:
                    reportViewInfo = SaveAsReportDefinition(reportViewContext, ReportName, false);
                    break;
            }
            // The returned context is cast to ReportViewInfo to read its ReportId. For example, a
            // save-as that returns ReportId "r2" and FolderId "f9" makes the reload below open
            // that new copy. If either id is null, both keep their fallback values.
            if (reportViewInfo != null && ((ReportViewInfo)reportViewInfo).ReportId != null && reportViewInfo.FolderId != null)
            {
                defaultReportID = ((ReportViewInfo)reportViewInfo).ReportId;
                defaultFolderID = reportViewInfo.FolderId;
            }

            if (reportViewContext.Configuration != null)
            {
                // When a configuration exists, grid view info is rebuilt for the chosen ids, and
                // its ids, configuration and rows per page are copied onto the model with the grid
                // view enabled.
                reportViewInfo = ServiceHolder.ReportViewService.BuildReportViewInfo(userContext, defaultReportID, defaultFolderID, null, null, reportViewContext.Configuration, 0, ReportTextOutputType.Grid);

                if (reportViewInfo != null)
                {
                    model.ReportID = ((ReportViewInfo)reportViewInfo).ReportId;
                    model.FolderId = reportViewInfo.FolderId;
                    model.IsGridViewEnabled = true;
                    model.ReportViewContext = reportViewInfo;
                    model.ReportViewConfiguration = reportViewInfo.Configuration;
                    // RowsPerPage is nullable; without a value, the model keeps its existing
                    // NumberOfRowsPerPage.
                    if (reportViewInfo.Configuration.RowsPerPage != null)
                        model.NumberOfRowsPerPage = reportViewInfo.Configuration.RowsPerPage.Value;
                }
            }

            // The reload always uses Grid output, whichever view the save was started from, and
            // uses the ids possibly replaced by a save-as.
            ReportCompactModel reportModel = new ReportCompactModel();
            reportModel.ReportId = defaultReportID;
            reportModel.ReportTextOutputType = ReportTextOutputType.Grid;
            reportModel.ReportViewerPart = model.InitialData;
            reportModel.FolderId = defaultFolderID;
            reportModel.InstanceId = model.InstanceID;

            return LoadReport(reportModel);
        }

        /// <summary>
        /// Writes the context's configuration back under its own context id and returns nothing.
        /// OnSaveReport therefore keeps its fallback ids after an overwrite.
        /// </summary>
        public void SaveReportDefinition(ReportViewContext reportViewContext)
        {
            TorveNor.Design.Report.Service.ReportViewServiceClient client = ServiceHolder.ReportViewService;
            AbstractUserContext context = ContextHolder.GetCurrentUserContext();
            client.SaveReport(context, reportViewContext.ContextId, reportViewContext.Configuration);
        }

        /// <summary>
        /// shared is true for the shared-folder save and false for a personal copy. OnSaveReport
        /// reads the returned context for the new report and folder ids.
        /// </summary>
        public ReportViewContext SaveAsReportDefinition(ReportViewContext reportViewContext, string name, bool shared)
        {
            TorveNor.Design.Report.Service.ReportViewServiceClient client = ServiceHolder.ReportViewService;
            AbstractUserContext context = ContextHolder.GetCurrentUserContext();
            return client.SaveReportAs(context, reportViewContext.ContextId, name, reportViewContext.Configuration, shared);
        }

    }
}
