/*
 * Handles three report requests for the page area: choosing which view renders a report viewer,
 * building the column-edit partial for a context, and merging runtime filter values into a cached
 * report's configuration. RenderReportView deserializes the viewer part from the model and applies
 * drill-mode overrides. It then picks the grid view, the blurb view or the text output view.
 * EditReportColumn registers an editor for a context and passes its snapshot to the _EditColumn
 * partial. UpdateRuntimeFilters reads cached control data by report context id, merges filters,
 * and for matrix hosts refreshes the view context and stores the entry back in the cache.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Welnotec.Components.Page.ReportViewer;
using ZalvoVia.Mvc.Host.Controllers;
using ZalvoVia.Mvc.Host.Models;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Utilities;
using ZalvoVia.Mvc.Host.Utilities;
using TorveNor.Design.Report;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.Design.Properties;
using ZalvoVia.Security;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;
using TorveNor;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
    public partial class PageController : DecisionsController
    {
        public ActionResult RenderReportView(ReportViewModel model){
			ReportViewerPart reportViewerPart = model.DesirializeFromIntialData();
            
            // The model's DefaultReportID is only a fallback; an id already carried by the
            // deserialized part is kept.
            if (string.IsNullOrEmpty(reportViewerPart.DefaultReportID)){
                reportViewerPart.DefaultReportID = model.DefaultReportID;
            }
		
            // Drill mode can switch grid view on or off, so it must run before the grid-view check
            // below; it also forces no grid-settings saving and hides the save button whatever the
            // caller requested.
            if (model.IsDrillMode){
                switch (model.DataDrillModeType){
                    case DataDrillView.Blurb:
                    case DataDrillView.Text:
                        ViewBag.IsDrill = true;
                        ViewBag.reportContextId = model.contextID;
                        ViewBag.id = model.ReportCellIdForDrill;
                        model.IsGridViewEnabled = false;
                        ViewBag.ReportSearchKey = model.ReportSearchKey;
                        // UseMatrixAsSource stays true unless a non-blank ReportSearchKey is
                        // given; a key of only spaces still leaves it true, since
                        // IsNullOrWhiteSpace treats it as blank.
                        ViewBag.UseMatrixAsSource = true;
                        if (!string.IsNullOrWhiteSpace(model.ReportSearchKey)){
                            ViewBag.UseMatrixAsSource = false;
                        }
                        
                        break;
                    case DataDrillView.Grid:
                        model.IsGridViewEnabled = true;
                        break;
                }
                model.SaveGridSettingsMode = SettingsSaveMode.No;
                model.ShowReportSaveButton = OptionShowMode.None;
            }
            
            // The grid view receives the request model itself, while every other view receives the
            // deserialized part wrapped in a typed model and converted to an expando.
            if (model.IsGridViewEnabled){
                return View("~/Areas/HtmlPage/Views/Page/_ReportViewer.cshtml", model);
            } else {
                ViewBag.ReportID = model.ReportID;
                ViewBag.FolderId = model.FolderId;
                ViewBag.InstanceId = model.InstanceID;
                ViewBag.ComponentId = model.ComponentId;
                ViewBag.IsDrillForTile = model.IsDrillForTile;
                ViewBag.TileId = model.TileID;

                TypedSilverlightComponentModel<ReportViewerPart> typedModel = new TypedSilverlightComponentModel<ReportViewerPart>(reportViewerPart, null);
                // Blurb and Text drills both render the text output view and differ only in
                // ViewBag.DataDrillMode; a Grid drill never gets here because it enabled grid view
                // above.
                if (model.IsDrillMode){
                    switch (model.DataDrillModeType){
                        case DataDrillView.Blurb:
                        ViewBag.DataDrillMode = "Blurb";
                        return View("~/Areas/HtmlPage/Views/Page/_TextOutputReportViewerView.cshtml", HtmlHelpers.ToExpando(typedModel)); 
                        case DataDrillView.Text:
                        ViewBag.DataDrillMode = "Text";
                        return View("~/Areas/HtmlPage/Views/Page/_TextOutputReportViewerView.cshtml", HtmlHelpers.ToExpando(typedModel));
                    }
                }
                // The blurb view needs both flags set; any other combination falls through to the
                // text output view.
                if (model.IsBlurbReportViewer && model.IsBlurbViewEnabled){
                    return View("~/Areas/HtmlPage/Views/Page/_BlurbReportViewerView.cshtml", HtmlHelpers.ToExpando(typedModel));
                }
                else
                    return View("~/Areas/HtmlPage/Views/Page/_TextOutputReportViewerView.cshtml", HtmlHelpers.ToExpando(typedModel));
            }
        }

        public ActionResult EditReportColumn(string contextId, string instanceId, string reportContextId)
        {
            AbstractUserContext userContext = ContextHolder.GetCurrentUserContext();
            // A null contextId returns null instead of a view.
            if (contextId != null)
            {
                ContextProviderServiceClient client = new ContextProviderServiceClient();
                // The id returned by RegisterEditor, not the incoming contextId, is used for the
                // snapshot and in both models.
                string trueContextId = client.RegisterEditor(userContext, contextId);
                ContextProviderNode node = ServiceHolder.ContextProviderService.GetSnapshot(userContext, trueContextId);

                ContextProviderNodeModel info = new ContextProviderNodeModel()
                {
                    EditingContextID = trueContextId,
                    ContextProviderNode = node
                };
                EditColumnInformationModel editColumnInfoModel = new EditColumnInformationModel()
                {
                    ContextInformation = info,
                    InstanceId = instanceId,
                    ContextId = trueContextId,
                    ReportContextId = reportContextId,

                };

                return PartialView("_EditColumn", editColumnInfoModel);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns without change when the cache has no entry for the id, the entry's model is
        /// null, or the model is neither a MatrixOutputHost nor a ReportContextInfo.
        /// </summary>
        public void UpdateRuntimeFilters(string reportContextID, DataPair[] filters)
        {
            var controlDataModel = ControlDataCache.GetControlData(reportContextID);
            if (controlDataModel == null ){
                return;
            }
            if (controlDataModel.Model == null){
                return;
            }
            ReportContextInfo reportContextInfo = null;
            // A MatrixOutputHost supplies its nested ReportContextInfo, while a model that is
            // itself a ReportContextInfo is used directly.
            if (controlDataModel.Model is MatrixOutputHost){
                var matrix = controlDataModel.Model as MatrixOutputHost;
                reportContextInfo = matrix.ReportContextInfo;
            }
            if (controlDataModel.Model is ReportContextInfo){
                reportContextInfo = controlDataModel.Model as ReportContextInfo;
            }
            if (reportContextInfo == null){
                return;
            }
            // Merge the data with the current configuration.
            var currentFilterValues = new List<DataPair>(reportContextInfo.FilterValues);

            // Each incoming filter overwrites the OutputValue of the first existing pair with the
            // same Name, or is appended as a new pair; for example, existing [A=1, B=2] with
            // incoming [B=5, C=7] gives [A=1, B=5, C=7].
            foreach (DataPair dataPair in filters)
            {
                var columnDataPair = currentFilterValues.FirstOrDefault(existing => existing.Name == dataPair.Name);
                if (columnDataPair != null)
                {
                    columnDataPair.OutputValue = dataPair.OutputValue;
                }
                else
                {
                    columnDataPair = new DataPair(){
                        Name = dataPair.Name, OutputValue = dataPair.OutputValue
                    };
                    currentFilterValues.Add(columnDataPair);
                }
            }
            // The merged result is written to Configuration.FilterValues, which is where the
            // report view service below reads it.
            reportContextInfo.Configuration.FilterValues = currentFilterValues.ToArray();
            // Only matrix hosts get a new view context from the report view service and are stored
            // back in the cache; for a plain ReportContextInfo nothing is re-stored here.
            if(controlDataModel.Model is MatrixOutputHost){
                var matrix = controlDataModel.Model as MatrixOutputHost;
                var viewContext = ServiceHolder.ReportViewService.UpdateReportViewInfo(ContextHolder.GetCurrentUserContext(),
                    matrix.ReportContextInfo.ReportViewContext.ContextId, reportContextInfo.Configuration, 0, ReportTextOutputType.GridReportOutput);
                
                matrix.ReportContextInfo.ReportViewContext = viewContext;
                ControlDataCache.Store(reportContextID, controlDataModel);
            }
        }

    }
}
