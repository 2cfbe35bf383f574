using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Web.Mvc;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using ZalvoVia.Mvc.Host.Controllers;
using Welnotec.Components.Page;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Models;
using ZalvoVia.Security;
using TorveNor.Design.Form;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Data.ORMapper;
using TorveNor;
using TorveNor.Utilities;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Utilities;
using TorveNor.Design.Report.Matrix.IntersectionTemplate;
using System.Web;
using Newtonsoft.Json;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
	/// <summary>
	/// Implements a set of actions used to show decisions pages with widgets. 
	/// </summary>
	public partial class PageController : DecisionsController
	{
		/// <summary>
		/// Action used to make a request from page action bar,
		/// to load menu items and components 
		/// </summary>
		public ActionResult GetBaseActionBarActions(BaseActionBarActionsModel actionBarActionsModel)
		{
			// build item model
			dynamic itemModel = new ExpandoObject();
			itemModel.UserContext = ContextHolder.GetCurrentUserContext();
			itemModel.ShowEntityActions = false;
			itemModel.ActionFilters = actionBarActionsModel.ActionFilters;
			itemModel.FilterActions = actionBarActionsModel.FilterActions;
			itemModel.MinPrimaryActions = actionBarActionsModel.MinPrimaryActions;
			itemModel.MinSecondaryActions = actionBarActionsModel.MinSecondaryActions;
			itemModel.ShowAllButton = actionBarActionsModel.ShowAllButton;
			itemModel.FolderId = actionBarActionsModel.EntityId;
			itemModel.EntityType = actionBarActionsModel.EntityTypeName;
			// ShowEntityActions is off and ActionHeaders is null, so the bar shows only the
			// filtered menu actions, not entity actions.
			itemModel.ActionHeaders = null;

			// return partial view of action bar
			return PartialView("~/Areas/HtmlPage/Views/Page/BaseActionsBarView.cshtml", itemModel);
		}

		/// <summary>
		/// Action used to get Tab containers panels which aren't on screen
		/// </summary>
		/// <param name="componentId">id of tab container control</param>
		/// <param name="panelId">id of tab panel</param>
		public ActionResult GetTabContainersPanelData(string componentId, string panelId)
		{
			TabContainerControlPanelData data = TabContainerControlHolder.GetPanelData(componentId, panelId);

			// A missing entry, such as one dropped by ClearTabContainerCache or never stored,
			// yields an empty body rather than an error, so the client can render an empty panel.
			if (data == null)
			{
				return Content("");
			}

			// The panel's stored parent model is passed so the deferred component renders in the
			// same context as when the tab container was first shown.
			return DisplayComponent(data.Component, data.ParentModel, null, false, false);
		}

		/// <summary>
		/// Action used to get Tab folder panels which aren't on screen
		/// </summary>
		/// <param name="componentId">id of tab container control</param>
		/// <param name="panelId">id of tab panel</param>
		public ActionResult GetTabFolderPanelData(string componentId, string panelId)
		{
			TabContainerControlPanelData data = TabContainerControlHolder.GetPanelData(componentId, panelId);

			if (data == null)
			{
				return Content("");
			}

			// The cast assumes panel data fetched through the folder action always holds a
			// TabFolderModel; any other component type throws InvalidCastException here.
			TabFolderModel model = (TabFolderModel) data.Component;

			// The folder page is rendered through Index with the "Default" layout, reusing the
			// folder flags captured when the tab was first built.
			return Index(model.FolderId, model.DefaultPageName, model.IsSlPage, "Default", model.IsDrillView, model.IsFromDialog);
		}

		/// <summary>
		/// Action used to remove the cached panels of a Tab container
		/// </summary>
		/// <param name="componentId">id of tab container control</param>
		public ActionResult ClearTabContainerCache(string componentId)
		{
			// Drops every cached panel of this container; later panel requests for it get empty
			// content until the container is rendered again.
			TabContainerControlHolder.Remove(componentId);
			return Content("");
		}

		public ActionResult ShowEditTemplateDialog(string reportContextId, bool isSummaryTemplate, string confirmEditorHandlerFunction,
			string cancelEditorHandlerFunction)
		{
			TableTemplate template = null;
			ReportFieldInfo[] fields = null;
			var service = ServiceHolder.ReportViewService;
			// Template and fields both come from the same report context, so the field list
			// matches the template being edited.
			template = service.LoadTableTemplate(ContextHolder.GetCurrentUserContext(), reportContextId, isSummaryTemplate);
			fields = service.GetFields(ContextHolder.GetCurrentUserContext(), reportContextId);

			// The title reads "Edit Summary Intersection Template" for summary templates and "Edit
			// Intersection Template" otherwise.
			string title = string.Format("Edit {0}Intersection Template", isSummaryTemplate ? "Summary " : string.Empty);
			return EditTableTemplate(template, fields, title, confirmEditorHandlerFunction, cancelEditorHandlerFunction);
		}

		#region edit table template
		/// <summary>
		/// The confirm and cancel handler names are passed through unchanged and wired to the
		/// dialog's OK and Cancel buttons.
		/// </summary>
		ActionResult EditTableTemplate(TableTemplate template, ReportFieldInfo[] fields, string title, string confirmEditorHandler, string cancelEditorHandler)
		{
			
			// Both data loaders share one context, so merge fields and images are drawn from the
			// same field list.
			var context = new DesignReportContext
			{
				AvailableFields = fields,
			};

			var model = new EditTableTemplateDialogModel
			{
				WindowTitle = title,
				TableTemplate = template,
				DataLoader = new ReportFieldsCalcMergeDataLoader(context),
				ImagesDataLoader = new ReportImagesDataLoader(context),
				OnOkButtonClick = confirmEditorHandler,
				OnCancelButtonClick = cancelEditorHandler,
			};
			
			return PartialView("~/Views/Action/PropertyGrid/EditTableTemplateDialogView.cshtml", model);
		}
		#endregion edit table template
	}
}
