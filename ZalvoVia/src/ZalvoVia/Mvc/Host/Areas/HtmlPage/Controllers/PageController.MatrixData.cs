#region Using

using Welnotec.Components.Page.Matrix;
using System;
using System.Dynamic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TorveNor.Design.Report;
using TorveNor.Design.Report.Matrix;
using TorveNor.Design.Report.Service;
using TorveNor.Design.Report.Service.Comunication;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Controllers;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using System.Web.Script.Serialization;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ContextData;

#endregion

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
    public partial class PageController : DecisionsController
    {

        public ActionResult RenderMatrixIntersectiondata(TorveNor.Design.Report.Matrix.IntersectionTemplate.TableTemplate tableTemplate, DataPair[] values, IntersectionType intersectionType, EntityReportAction[] entityReportActions)
        {
            // A first action whose EntityID is the literal string "null" counts as no actions at
            // all, the same as a null or empty array; only the first entry is checked.
            if (entityReportActions == null || !entityReportActions.Any() || entityReportActions[0].EntityID == "null")
            {
                entityReportActions = null;
            }

            Models.IntersectionTemplate model = new Models.IntersectionTemplate { 
                TableTemplate = tableTemplate, 
                Values = values, 
                IntersectionType = intersectionType, 
                Actions = entityReportActions
            };

            return View("~/Areas/HtmlPage/Views/Page/_MatrixIntersectionTemplateView.cshtml", model);
        }

        /// <summary>
        /// Recomputes the matrix of an existing report context, filtered by searchText, and
        /// re-renders the same partial view as LoadMatrixViewInfoAsync.
        /// </summary>
        public ActionResult FilterMatrixSearch(string matrix, string folderId, string instanceIdForReportHeader, string componentId, string searchText, string reportContextId)
        {
            var serializer = new JavaScriptSerializer();
            MatrixPart matrixPart = serializer.Deserialize<MatrixPart>(matrix);
            var userContext = ZalvoVia.Security.ContextHolder.GetCurrentUserContext();
            ReportViewServiceClient reportViewService = ServiceHolder.ReportViewService;
            Output output = new Output();

            // An empty search is mapped to the "*Null*" marker so that both an empty box and
            // "*Null*" take the unfiltered branch below.
            if (searchText == "")
            {
                searchText = "*Null*";
            }

            if (searchText == "*Null*")
            {
                /**
                 * No search text, so let's just create the normal report view info matrix for just this folder.
                 */
                output = reportViewService.ComputeReportViewInfoMatrix(userContext, reportContextId);
            }
            else
            {
                /**
                  * We have search text, so let's compute the report view info matrix filtered by our search text.
                  */
                output = reportViewService.ComputeFilteredReportViewInfoMatrix(userContext, reportContextId, searchText);
            }

            // Convert to a dynamic object and send back our partial view that we use for the row execution.
            dynamic viewData = new ExpandoObject();
            // The report id is read from the posted matrix JSON, not from a separate parameter.
            viewData.ReportId = matrixPart.ReportId;
            viewData.FolderId = folderId;
            viewData.matrix = matrixPart;
            viewData.output = output;
            viewData.instanceIdForReportHeader = instanceIdForReportHeader;
            viewData.componentId = componentId;
            viewData.reportContextId = reportContextId;

            return View("~/Areas/HtmlPage/Views/Page/_MatrixPartView.cshtml", viewData);
        }

        public ActionResult LoadMatrixViewInfoAsync(string matrix, string folderId, string reportId, string instanceIdForReportHeader, string componentId, string oldReportContextId, string reportName)
        {
            var userContext = ZalvoVia.Security.ContextHolder.GetCurrentUserContext();

            // Get the report provider service so we can grab the data we need for this report
            ReportViewServiceClient reportViewService = ServiceHolder.ReportViewService;

            // This sets up and builds the report object we need to grab this specific report's data.
            ReportViewConfiguration reportViewConfiguration = new ReportViewConfiguration();
            // This builds a fresh report context from the old one, and its ContextId must be used
            // from here on, both for computing the matrix and for the value sent back to the view.
            ReportViewContext viewContext = reportViewService.BuildMatrixViewInfo(userContext, reportId, folderId, oldReportContextId, reportName, reportViewConfiguration);
            Output output = reportViewService.ComputeReportViewInfoMatrix(userContext, viewContext.ContextId);

            // Convert to a dynamic object and send back our partial view that we use for the row execution.
            var serializer = new JavaScriptSerializer();
            MatrixPart matrixPart = serializer.Deserialize<MatrixPart>(matrix);

            // These keys must match the ones FilterMatrixSearch sets, since both fill the same
            // partial view.
            dynamic viewData = new ExpandoObject();
            viewData.ReportId = reportId;
            viewData.FolderId = folderId;
            viewData.matrix = matrixPart;
            viewData.output = output;
            viewData.instanceIdForReportHeader = instanceIdForReportHeader;
            viewData.componentId = componentId;
            // The new context id goes back to the page so later FilterMatrixSearch calls compute
            // against the same context.
            viewData.reportContextId = viewContext.ContextId;

            return View("~/Areas/HtmlPage/Views/Page/_MatrixPartView.cshtml", viewData);
        }

    }

}
