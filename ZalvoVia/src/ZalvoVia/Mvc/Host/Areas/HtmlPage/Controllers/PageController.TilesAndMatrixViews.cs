/*
 * Controller actions for a page's report views: saving named report snapshots, filtering action
 * lists, and rendering tile and matrix views. Report state comes from the report view service and
 * is keyed by a report context id. When a request has no context id, a new report view is built
 * and the new id is written back into the model. The matrix view keeps its computed output in the
 * control data cache, so later calls can reuse it unless an update is asked for. Action filtering
 * can add a second copy of an action whose Name, Nm and ActionGroupName end in " [SL]".
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Reflection;
using System.Web.Mvc;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using ZalvoVia.Mvc.Host.Controllers;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Models;
using ZalvoVia.Security;
using TorveNor.Design.Report.Matrix;
using TorveNor.Design.Report.Service;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.Design.Report.Tiles;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Services.Portal;
using TorveNor.ServiceLayer.Utilities;
using Welnotec.Components.Page.Matrix;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
    public partial class PageController : DecisionsController
    {
		/// <summary>
		/// Refuses to overwrite an existing snapshot. Any failure here, including the duplicate
		/// check itself, reaches the caller as the same "Report have the snapshot" message.
		/// </summary>
		public void SaveReportSnapshot(string reportContextId, string snapShotName)
        {
            try
            {
                // The same current user context is fetched for both the existence check and the
                // save.
                ReportViewServiceClient rvs = ServiceHolder.ReportViewService;
                //Before saving the snapshot, check that a snapshot with the same does not already exist. If so, throw an error.
                if (rvs.ReportViewSnapshotExists(ContextHolder.GetCurrentUserContext(), reportContextId, snapShotName))
                    throw new Exception(string.Format("Report have the snapshot with name {0}", snapShotName));

                rvs.SaveReportViewSnapshot(ContextHolder.GetCurrentUserContext(), reportContextId, snapShotName);
            }
            catch (Exception)
            {
                throw new Exception(string.Format("Report have the snapshot with name {0}", snapShotName));
            }
        }

        public BaseActionType[] GetFilteredAction(string action)
        {
            // Expects a JSON array of actions. Because the result is typed BaseActionType[], the
            // call below resolves to the instance overload of DoActionFiltering, not the static
            // ActionHeader one.
            var json = new System.Web.Script.Serialization.JavaScriptSerializer();
            var actions = json.Deserialize<BaseActionType[]>(action);
            actions = DoActionFiltering(actions);
            return actions;
        }

        /// <summary>
        /// Each input action can yield zero, one or two entries. Actions whose HT contains "H" are
        /// kept unchanged. Otherwise, create-element actions are kept as a clone with " [SL]"
        /// stripped from Name and Nm. Separately, if the Silverlight condition holds, a suffixed
        /// clone is also added. A null array gives an empty result.
        /// </summary>
        public static ActionHeader[] DoActionFiltering(ActionHeader[] actions)
        {
            var retval = new List<ActionHeader>();
            HTMLPortalSettings settings = Helpers.ServerCache.GetHTMLPortalSettings();
            bool showSilverlight = Helpers.Helpers.ShowSilverlight();
            bool isMobile = Helpers.Helpers.IsMobileNotIpad();
            if (actions != null)
            {
                foreach (ActionHeader act in actions)
                {
                    if (act.HT.Contains("H"))
                    {
                        retval.Add(act);
                    }
                    else if (act.IsCreateElementAction)
                    {
                        // CloneObject adds " [SL]" to Name, Nm and ActionGroupName. The two
                        // Replace calls undo it only for Name and Nm, so ActionGroupName keeps the
                        // suffix. For example, Name "Create" becomes "Create [SL]" and then
                        // "Create" again.
                        object obj = CloneObject(act);
                        ActionHeader newAct = obj as ActionHeader;
                        newAct.Name = newAct.Name.Replace(" [SL]", "");
                        newAct.Nm = newAct.Nm.Replace(" [SL]", "");
                        retval.Add((ActionHeader)obj);
                    }

                    // All three must hold: not a non-iPad mobile device, the portal setting turned
                    // on, and the ShowSilverlight helper returning true. The clone added here
                    // keeps the " [SL]" suffix, so it sits next to the plain entry as a separate
                    // item.
                    if (!isMobile && Convert.ToBoolean(settings.ShowSilverlightActions) && showSilverlight)
                    {
                        object obj = CloneObject(act);

                        retval.Add((ActionHeader)obj);
                    }
                }
            }
            return retval.ToArray();
        }

        /// <summary>
        /// Keeps each action that has an MvcActionHandler. When the request is not mobile and both
        /// Silverlight switches are on, it also adds a " [SL]" clone of every action, including
        /// those without a handler. So one action can appear twice.
        /// </summary>
        public BaseActionType[] DoActionFiltering(BaseActionType[] actions)
        {
            var retval = new List<BaseActionType>();
            var mobile = IsMobileRequest;
            var showSilverlight = Helpers.Helpers.ShowSilverlight();
            foreach (var act in actions)
            {
                // The portal settings are read from the server cache again on each iteration. Only
                // ShowSilverlightActions is used.
                HTMLPortalSettings settings = Helpers.ServerCache.GetHTMLPortalSettings();
                if (act.MvcActionHandler != null)
                {
                    retval.Add(act);
                }

                if (!mobile && settings.ShowSilverlightActions && showSilverlight)
                {
                    object obj = CloneObject(act);

                    retval.Add((BaseActionType) obj);
                }

            }
            return retval.ToArray();
        }

        /// <summary>
        /// Makes a shallow copy by reflection. The type must have a public parameterless
        /// constructor, because InvokeMember with CreateInstance and no arguments calls it. Only
        /// public writable properties are copied, and reference-typed values are shared with the
        /// source.
        /// </summary>
        private static Object CloneObject(Object o)
        {
            Type type = o.GetType();

            PropertyInfo[] properties = type.GetProperties();

            Object objRetPropValue = type.InvokeMember("",
                                            BindingFlags.CreateInstance,
                                            null, o, null);

            foreach (var property in properties)
            {
                if (property.CanWrite)
                {
                    // For the three name properties the value is concatenated as a string.
                    // "Approve" becomes "Approve [SL]", and a null value becomes just " [SL]".
                    if(property.Name =="Nm" || property.Name == "Name"|| property.Name == "ActionGroupName")
                    property.SetValue(objRetPropValue,property.GetValue(o, null) + " [SL]" , null);
                    else
                    property.SetValue(objRetPropValue, property.GetValue(o, null), null);
                }
            }

            return (objRetPropValue);
        }

        #region Report RenderTile

        /// <summary>
        /// Finds the report context in one of three ways: from the cache, by refreshing an uncached
        /// id through UpdateReportViewInfo, or by building a new one from ReportId and FolderId. In
        /// every case the tiles are then fetched fresh for the context id.
        /// </summary>
        public ActionResult RenderTilesView(ReportIdModel model)
        {
            AbstractUserContext currentUserCtx = ContextHolder.GetCurrentUserContext();
            ReportViewServiceClient reportViewService = ServiceHolder.ReportViewService;

            Tile[] tiles = null;
            ReportContextInfo info;
            if (!String.IsNullOrEmpty(model.ReportContextId))
            {
                var cachedInfo = ControlDataCache.GetControlData(model.ReportContextId);
                if (cachedInfo != null)
                {
                    info = (ReportContextInfo)ControlDataCache.GetControlData(model.ReportContextId).Model;
                    // This value is replaced by the GetTiles call below, so the cached tiles are
                    // not what gets rendered.
                    tiles = info.ReportViewContext.Tiles;
                }
                else
                {
                    var config = new ReportViewConfiguration();
                    ReportViewContext reportViewCtx = reportViewService.UpdateReportViewInfo(currentUserCtx, model.ReportContextId, config);
                    info = new ReportContextInfo(reportViewCtx);
                }

            }
            else
            {
                ReportViewConfiguration config = new ReportViewConfiguration();
                ReportViewContext reportViewCtx = reportViewService.BuildReportViewInfo(currentUserCtx, model.ReportId, model.FolderId,null,null,config);
                // Writes the new context id back to the model so GetTiles and the view data below
                // use it.
                model.ReportContextId = reportViewCtx.ContextId;
                info = new ReportContextInfo(reportViewCtx);
            }
            tiles = reportViewService.GetTiles(currentUserCtx, model.ReportContextId);
            // When info came from the cache, this updates the cached object itself.
            info.ReportViewContext.Tiles = tiles; 
            
            this.ViewData["TileType"] = "Entity Type Short Name";
            this.ViewData["ReportId"] = model.ReportId;
            this.ViewData["FolderId"] = model.FolderId;
            this.ViewData["reportContextId"] = model.ReportContextId;
            this.ViewData["instanceId"] = model.InstanceId;

            return View("~/Areas/HtmlPage/Views/Page/_TileReportViewerView.cshtml", tiles);
        }

        public ActionResult RenderTilesViewForMobile(ReportViewerPartCompactModel model)
        {
            AbstractUserContext currentUserCtx = ContextHolder.GetCurrentUserContext();            
            ReportViewServiceClient reportViewService = ServiceHolder.ReportViewService;
            // Assumes the model already carries a context id. No report view is built here.
            Tile[] tiles = reportViewService.GetTiles(currentUserCtx, model.ContextId);
            var viewModel = new CompactTileViewModel(tiles, "NoSort", model);
            return View("~/Areas/HtmlPage/Views/Page/_TileReportViewerView.mobile.cshtml", viewModel);
        }

        #endregion

        #region Report Render Matrix
        /// <summary>
        /// initialData must be JSON for a ReportViewerPart. Its sizing settings are copied into the
        /// MatrixPart that the view renders. Output is taken from the cache unless IsUpdateReport
        /// is set; if none is available, it is computed and cached.
        /// </summary>
        public ActionResult RenderMatrixView(LoadReportDataModel model, string initialData)
        {
            var json = new System.Web.Script.Serialization.JavaScriptSerializer();
            var component = json.Deserialize<Welnotec.Components.Page.ReportViewer.ReportViewerPart>(initialData);

            //build up MatrixPart from the component
            MatrixPart part = new MatrixPart
            {
                ReportId = model.ReportId,
                ColumnSizeMode = component.ColumnSizeMode,
                ColumnDesiredWidth = component.ColumnDesiredWidth,
                MinimumColumnWidth = component.MinimumColumnWidth,
                RowSizeMode = component.RowSizeMode,
                RowDesiredHeight = component.RowDesiredHeight,
                MinimumRowHeight = component.MinimumRowHeight,
                ItemSizeMode = component.ItemSizeMode,
                ItemHeight = component.ItemHeight,
                ItemWidth = component.ItemWidth
            };

            AbstractUserContext currentUserCtx = ContextHolder.GetCurrentUserContext();
            ReportViewServiceClient reportViewService = ServiceHolder.ReportViewService;
            Output output = null;
			ReportContextInfo info;
			if (!String.IsNullOrEmpty(model.ReportContextId))
			{
                var cachedInfo = ControlDataCache.GetControlData(model.ReportContextId);
                // With no cache entry, a context info is made from the deserialized component, so
                // the code below always has an info to update.
                info = (cachedInfo != null ? cachedInfo.Model as ReportContextInfo : null) ?? new ReportContextInfo(component);

			    if (model.IsUpdateReport)
			    {
			        output = reportViewService.ComputeReportViewInfoMatrix(currentUserCtx, model.ReportContextId);
			        info.ReportViewContext.MatrixOutput = output;
			        // Clears any earlier entry for this context id before storing the recomputed
			        // info with the request's FolderId.
			        ControlDataCache.Remove(model.ReportContextId);
                    ControlDataCache.Store(model.ReportContextId, new ControlDataModel { Model = info, FolderId = model.FolderId});
			    }
			    else
			    {
			        // This may be null if the cached info has never had a matrix computed. That
			        // case is handled by the null check further down.
			        output = info.ReportViewContext.MatrixOutput;
			    }
			}
			else
			{
				ReportViewConfiguration config = new ReportViewConfiguration();
							 ReportViewContext reportViewCtx = reportViewService.BuildReportViewInfo(
							 currentUserCtx,
							 model.ReportId,
                             model.FolderId,null, null, 
							 config);
				model.ReportContextId = reportViewCtx.ContextId;
				info = new ReportContextInfo(reportViewCtx);
			}
			// Reached for newly built contexts and for cached contexts without output. The
			// computed matrix is cached so later non-update calls can reuse it.
			if (output == null)
            {
                output = reportViewService.ComputeReportViewInfoMatrix(currentUserCtx, model.ReportContextId);
                info.ReportViewContext.MatrixOutput = output;
			    ControlDataCache.Remove(model.ReportContextId);
                ControlDataCache.Store(model.ReportContextId, new ControlDataModel { Model = info, FolderId = model.FolderId });
            }

            dynamic d = new ExpandoObject();
            d.ReportId = model.ReportId;
			d.FolderId = model.FolderId;
			d.matrix = part;
			d.output = output;
			d.instanceIdForReportHeader = model.InstanceId;
            // Strips braces and hyphens from the component id, so "{ab-12}" becomes "ab12".
            d.componentId = model.ComponentId.Replace("{", "").Replace("}", "").Replace("-", "");
			d.reportContextId = model.ReportContextId;
            return View("~/Areas/HtmlPage/Views/Page/_MatrixPartView.cshtml", d);
        }
		/// <summary>
		/// Renders the matrix view from a model the caller has already assembled, with none of the
		/// context or cache handling above.
		/// </summary>
		public ActionResult RenderMatrixPart(dynamic  dynamicObject)
		{
			return View("~/Areas/HtmlPage/Views/Page/_MatrixPartView.cshtml", dynamicObject);
		}
		#endregion
    }
}
