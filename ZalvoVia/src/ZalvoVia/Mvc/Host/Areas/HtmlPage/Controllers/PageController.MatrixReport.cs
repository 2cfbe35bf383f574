/*
 * Serves HTML fragments for a matrix report. LoadMatrixReport builds a report view context and
 * computes its matrix output. Both are rendered through a shared partial view, with an
 * ExpandoObject model carrying the ids, the matrix part and the output. The context id it places
 * on the model is the state the later actions need. ShowHideMatrixRowCol and RunAddWizard take it
 * back as reportContextId, so the report view service acts on that same context.
 */
using System.Dynamic;
using System.Linq;
using System.Web.Mvc;
using TorveNor.Design.Report.Service.Comunication;
using ZalvoVia.Mvc.Host.Controllers;
using ZalvoVia.Mvc.Host.Areas.HtmlPage;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Security;
using Welnotec.Components.Page.Matrix;
using Welnotec.Components.Page;
using TorveNor.Design.Report.Matrix;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Collections.Generic;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
    public partial class PageController : DecisionsController
    {
        /// <summary>
        /// Each call builds a new report view context with a default configuration, null for both
        /// optional arguments, zero and HTML text output, then computes the matrix from that
        /// context.
        /// </summary>
        public ActionResult LoadMatrixReport(string matrix, string folderId, string reportId, string instanceIdForReportHeader, string componentId)
        {
            TorveNor.ServiceLayer.Utilities.AbstractUserContext currentUser = ContextHolder.GetCurrentUserContext();
            var x = ServiceHolder.ReportViewService;
            ReportViewConfiguration rvc = new ReportViewConfiguration();
            var r = x.BuildReportViewInfo(currentUser, reportId, folderId, null, null, rvc, 0, ReportTextOutputType.HTML);
            var output = x.ComputeReportViewInfoMatrix(currentUser, r.ContextId);
            var jsonDeserlize = new JavaScriptSerializer();
            // The matrix argument is JSON for a matrix part; it is deserialized and handed to the
            // view unchanged.
            MatrixPart mp = jsonDeserlize.Deserialize<MatrixPart>(matrix);
            dynamic expObj = new ExpandoObject();
            expObj.ReportId = reportId;
            expObj.FolderId = folderId;
            expObj.matrix = mp;
            expObj.output = output;
            expObj.instanceIdForReportHeader = instanceIdForReportHeader;
            expObj.componentId = componentId;

            // Exposing the context id lets the view send it back to ShowHideMatrixRowCol and
            // RunAddWizard.
            expObj.reportContextId = r.ContextId;
            return View("~/Areas/HtmlPage/Views/Page/_MatrixPartView.cshtml", expObj);
        }

        public ActionResult ShowHideMatrixRowCol(string folderId, string reportId, string searchText, string instanceIdForReportHeader, string componentId, string loadType, string reportContextId, string dimentionId, string dimentionName, string typeOfCell, string dimentionType, string keepSearchOpen, string isHide)
        {
            // Only the exact lowercase "true" means hide; null, "True" or any other value shows
            // the dimension.
            bool isHideBool = isHide == "true" ? true : false;

            dynamic expObj = new ExpandoObject();
            expObj.ReportId = reportId;
            expObj.FolderId = folderId;
            // Here the matrix part is built rather than deserialized, with header and
            // configuration shown and the search kept open only when keepSearchOpen is exactly
            // "true".
            expObj.matrix = new MatrixPart { ReportId = reportId, ShowSilverpartHeader = true, KeepSearchOpen = keepSearchOpen == "true", ShowConfiguration = true };
            expObj.SeacrhText = searchText;
            expObj.instanceIdForReportHeader = instanceIdForReportHeader;
            expObj.componentId = componentId;
            expObj.LoadType = loadType;
            expObj.reportContextId = reportContextId;
            // Only "Row" marks a row dimension; every other value is treated as a column
            // dimension.
            var isRowDimension = typeOfCell == "Row" ? true : false; 
            TorveNor.ServiceLayer.Utilities.AbstractUserContext currentUser = ContextHolder.GetCurrentUserContext();
            var s = ServiceHolder.ReportViewService;
            // The dimension change is applied to the stored context before the output is
            // recomputed below, so the rendered matrix already reflects it.
            if (isHideBool)
                s.HideMatrixDimensionByName(currentUser, reportContextId, dimentionId, dimentionName, isRowDimension);
            else
                s.ShowMatrixDimensionByName(currentUser, reportContextId, dimentionId, dimentionName, isRowDimension);

            TorveNor.Design.Report.Matrix.Output output = null;
            // The literal "*Null*" means no filter; any other text, including an empty string,
            // goes through the filtered computation.
            if (searchText == "*Null*")
                output = s.ComputeReportViewInfoMatrix(currentUser, reportContextId);
            else
                output = s.ComputeFilteredReportViewInfoMatrix(currentUser, reportContextId, searchText);

            expObj.output = output;
            return View("~/Areas/HtmlPage/Views/Page/_MatrixPartView.cshtml", expObj);
        }

        public ActionResult RunAddWizard(string componentId, string reportContextId, string isRestore, string restoreVal, string restoreData)
        {
            TorveNor.ServiceLayer.Utilities.AbstractUserContext currentUser = ContextHolder.GetCurrentUserContext();
            // Only the exact string "false" loads fields from the context; anything else,
            // including null, takes the restore path.
            if (isRestore == "false")
            {
                var x = ServiceHolder.ReportViewService;
                ReportFieldInfo[] rfi = x.GetFields(currentUser, reportContextId);
                ViewData["MatrixComponentId"] = componentId;
                ViewData["IsRestore"] = "false";
                ViewData["RestoreValue"] = restoreVal;
                // When the service returns no fields, an empty response is sent instead of the
                // wizard view.
                if (rfi != null)
                    return View("~/Areas/HtmlPage/Views/Page/_MatrixAddWizard.cshtml", new MatrixAddWizard(rfi, null));
                else
                    return Content("");
            }
            else
            {
                var jsonDeserlize = new JavaScriptSerializer();
                // In restore mode, the dimensions come from the client as JSON rather than from
                // the report context.
                List<DataDimension> rd = jsonDeserlize.Deserialize<List<DataDimension>>(restoreData);
                ViewData["MatrixComponentId"] = componentId;
                ViewData["IsRestore"] = "true";
                ViewData["RestoreValue"] = restoreVal;
                // The wizard receives either fields or restored dimensions, never both, with the
                // other argument null.
                return View("~/Areas/HtmlPage/Views/Page/_MatrixAddWizard.cshtml", new MatrixAddWizard(null, rd.ToArray()));
            }
        }

        public ActionResult GetDimensionsForType(string typeName, string field, string isRowDimension)
        {
            TorveNor.ServiceLayer.Utilities.AbstractUserContext currentUser = ContextHolder.GetCurrentUserContext();
            var x = ServiceHolder.ReportViewService;
            TorveNor.Design.Report.Matrix.AbstractDimension[] rsd = x.GetDimensionsForType(currentUser, typeName);
            string html = "";
           
            // A null result, or dimensions that all lack a type name, yields empty content.
            if (rsd != null)
            {
                foreach (var dimension in rsd)
                {
                    string dimensionType = dimension.DimensionTypeName;
                    string type = dimension.GetType().FullName;
                    // The attribute carries the dimension's full runtime type name, while the
                    // visible text is its DimensionTypeName. Clicking the entry passes the element
                    // to fieldPickerStep on the client.
                    if(dimensionType != null)
                        html += "<div class='MatrixAddWizardField DimensionType' onclick='fieldPickerStep(this)' dimensionType='" + HttpUtility.HtmlEncode(type) + "' field='" + HttpUtility.HtmlEncode(field) + "' isRowDimension='" + HttpUtility.HtmlEncode(isRowDimension) + "'>" + dimensionType + " </div>";
                }
            }

            return Content(html);
        }
    }
}
