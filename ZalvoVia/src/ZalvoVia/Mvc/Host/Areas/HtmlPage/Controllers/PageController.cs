/*
 * Serves a folder's pages to the HTML portal. Index takes the folder's view data from the session
 * cache and picks a default page. It loads that page's stored configuration into a page model,
 * then checks which form components have views; on mobile requests it instead searches for a
 * component with a mobile view. The two JSON actions return global actions and a filtered copy of
 * the folder data for mobile clients, and both trim actions with the same filter. Index stores the
 * chosen folder id and page name in the user cache as its final step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Decisions.Silverlight.UI.Forms;
using ZalvoVia.Security;
using TorveNor;
using TorveNor.Data.ORMapper;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.Flow;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.Report;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;
using ZalvoVia.Mvc.Host.Controllers;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
	public partial class PageController : DecisionsController
	{
		public const string Designer_Folder_Prefix = "DESIGNER_FOLDER_";
		/// <summary>
		/// Cache keys under which Index records the folder and page it last rendered, written to
		/// UserSpecificCache just before returning the page view.
		/// </summary>
		public const string CURRENT_FOLDERID = "CURRENT_FOLDERID";
		public const string CURRENT_PAGENAME = "CURRENT_PAGENAME";
		public ActionResult Index(string folderId, string defaultPageName, bool isSLPage, string navigationBehavior = "Default", bool isDrillView = false, bool isFromDialog = false)
		{
			var context = ContextHolder.GetCurrentUserContext();
			FolderViewData viewData = null;
			// A null, empty or whitespace folderId skips the lookup, leaves viewData null and
			// yields a 404 below.
			if (!string.IsNullOrWhiteSpace(folderId))
			{
				try
				{
					viewData = SessionSpecificCache.GetFolderViewData(folderId);
				}
				catch (Exception e)
				{
					// Any failure of the cache lookup is rethrown as a BusinessRuleException that
					// carries the original message and exception.
					throw new BusinessRuleException(e.Message, e);
				}
			}
			if (viewData == null)
				return HttpNotFound("Folder not found.");

			SilverlightPortalPage defaultPage = null;
			List<SilverlightPortalPage> sortedPages = null;

			// An explicit page name wins over the folder's own default; e.g. defaultPageName ""
			// with DefaultPageName "Home" gives "Home".
			string pageName = String.IsNullOrWhiteSpace(defaultPageName) ? viewData.DefaultPageName : defaultPageName;
			if (viewData.Pages != null && viewData.Pages.Length > 0)
			{
				// Only SilverlightPortalPage entries flagged IsDefault are kept, in their original
				// order. When Pages is empty, sortedPages stays null, but defaultPage is then null
				// too and the method returns before sortedPages is used.
				sortedPages = viewData.Pages.OfType<SilverlightPortalPage>().Where(portalPage => portalPage.IsDefault).ToList();
				// A case-insensitive name match is preferred; otherwise the page with the lowest
				// Order is used, e.g. Orders 3 and 1 with no match give the Order 1 page.
				defaultPage =
					sortedPages.FirstOrDefault(
						p => p.ViewPageName.Equals(pageName, StringComparison.InvariantCultureIgnoreCase)) ??
					sortedPages.OrderBy(p => p.Order).FirstOrDefault();
			}
			if (defaultPage == null)
				return PartialView(Helpers.Helpers.GetView("~/Areas/HtmlPage/Views/Page/HtmlPageView.cshtml"), null);

			var page = new SilverlightPageViewModel();

			var configurationData = UserSpecificCache.GetPageConfigurationData(defaultPage.ConfigurationStorageID);
			ObjectGraphSerializer.Deserialize(configurationData, page);

			// These are assigned after deserialization, so the request's values replace anything
			// the stored configuration set.
			page.FolderId = folderId;
			page.PageName = defaultPage.ViewPageName;
			page.IsSLPage = isSLPage;
			page.ViewData = viewData;
			page.NavigationBehaviour = navigationBehavior;
			page.HasAllViews = true;
			// Stays true until a component with a mobile view is found, and on mobile becomes
			// NoViewAvailable.
			var editForFormResult = true;
			ViewBag.IsMobileRequest = IsMobileRequest;

			if (page.Root != null)
			{
                if (IsMobileRequest)
                {
                    // The mobile check looks only at the root's direct children, whereas the
                    // desktop check below also includes the root itself.
                    foreach (var child in page.Root.GetChildrenOneLevel<IFormComponent>())
                    {
                        IFormComponent component = child;
                        if (HasViewForMobile(component))
                        {
                            editForFormResult = false;
                            break;
                        }
                    }
                    // We didn't find a form component with a Mobile view on the default view
                    // See if we can find the first page with a mobile view
                    if (editForFormResult && string.IsNullOrEmpty(defaultPageName))
                    {
                        if (sortedPages.Any())
                        {
                            // Remove the default page as we've already checked it
                            sortedPages.Remove(defaultPage);
                            var foundView = false;
                            foreach (var viewPage in sortedPages)
                            {
                                configurationData = UserSpecificCache.GetPageConfigurationData(viewPage.ConfigurationStorageID);
                                // The same model object is reused, so Root now comes from this
                                // page's configuration; PageName changes only when a mobile view
                                // is found.
                                ObjectGraphSerializer.Deserialize(configurationData, page);
                                if (page.Root != null)
                                {
                                    foreach (var child in page.Root.GetChildrenOneLevel<IFormComponent>())
                                    {
                                        IFormComponent component = child;
                                        if (HasViewForMobile(component))
                                        {
                                            page.PageName = viewPage.ViewPageName;
                                            editForFormResult = false;
                                            foundView = true;
                                            break;
                                        }
                                    }
                                    if (foundView)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    page.NoViewAvailable = editForFormResult;
                }
                else
                {
                    foreach (var child in page.Root.GetChildrenAndSelf<IFormComponent>())
                    {
                        IFormComponent component = child;
                        // One component without a view name is enough to mark the page as not
                        // having all views.
                        if (string.IsNullOrEmpty(GetViewName(component, false)))
                        {
                            page.HasAllViews = false;
                            break;
                        }
                    }
                }
			}

			ViewBag.IsFromDialog = isFromDialog;
			ViewBag.IsDrillView = isDrillView;

			// Stored after the mobile search, so the recorded page name is the one that search may
			// have switched to.
			UserSpecificCache.Store(CURRENT_FOLDERID, page.FolderId);
			UserSpecificCache.Store(CURRENT_PAGENAME, page.PageName);
			return PartialView(Helpers.Helpers.GetView("~/Areas/HtmlPage/Views/Page/HtmlPageView.cshtml"), page);
		}

		public JsonResult GetFilteredGlobalActionsForMobile()
		{
			var actionService = ServiceHolder.CommonActionService;
			var context = ContextHolder.GetCurrentUserContext();
			var actions = actionService.GetGlobalActionHeaders(context, new EntityActionType[1]);

			actions = FilterActionsMobile(actions);
			return Json(actions, JsonRequestBehavior.AllowGet);
		}

		public JsonResult GetFilteredFolderViewDataForMobile(string folderId)
		{
			var viewData = SessionSpecificCache.GetFolderViewData(folderId);
			var silverlightPageViewModel = new SilverlightPageViewModel();
			silverlightPageViewModel.FolderId = folderId;
			silverlightPageViewModel.PageName = viewData.DefaultPageName;
			silverlightPageViewModel.IsSLPage = false;
			silverlightPageViewModel.ViewData = viewData;
			// A copy of the cached folder data takes the filtered pages and action headers, so the
			// cached object itself keeps all of its entries.
			var filteredData = (FolderViewData)CloneObject(viewData);
			filteredData.Pages = GetFilteredPagesForMobile(silverlightPageViewModel);
			filteredData.ActionHeaders = FilterActionsMobile(viewData.ActionHeaders);
			return Json(filteredData, JsonRequestBehavior.AllowGet);
		}

		#region Private Methods

		/// <summary>
		/// Returns null for null input. Otherwise it keeps actions that are neither create-element
		/// nor view-preview actions, whose HT contains "M" and that do not navigate into a dialog,
		/// sorted by Name.
		/// </summary>
		private static ActionHeader[] FilterActionsMobile(IEnumerable<ActionHeader> filterActions)
		{
			if (filterActions == null)
				return null;
			return
			filterActions.Where(action => (!action.IsCreateElementAction && !action.IsViewElementPreviewAction && action.HT.Contains("M") && IsNotNavigateOnDialog(action))).OrderBy(s => s.Name).ToArray();
		}

		private static bool IsNotNavigateOnDialog(ActionHeader action)
		{
			var navigateAction = action as NavigateActionHeader;
			if (navigateAction == null) return true;
			// Ni is split on '|', and the third part decides the dialog case: "a|b|1" is excluded,
			// while "a|b|0" and "a|b" are kept.
			var ni = navigateAction.Ni.Split('|');
			if ((ni.Length >= 3))
				return !(ni[2] == "1");		// ni[2] is "OpenInDialog" flag

			return true;
		}

		/// <summary>
		/// For each default portal page, deserializes its configuration into the shared model and
		/// passes the root's direct children in turn to HasViewForMobile, stopping at the first
		/// child for which it returns true. The pages list is handed to that call and returned as
		/// an array; this method adds nothing to it itself.
		/// </summary>
		private ViewPageData[] GetFilteredPagesForMobile(SilverlightPageViewModel silverlightPageViewModel)
		{
			var context = ContextHolder.GetCurrentUserContext();
			var pages = new List<ViewPageData>();
			if (silverlightPageViewModel.ViewData.Pages != null && silverlightPageViewModel.ViewData.Pages.Length > 0)
			{
				var defaultPages = silverlightPageViewModel.ViewData.Pages.OfType<SilverlightPortalPage>().Where(page => page.IsDefault);
				foreach (var page in defaultPages)
				{
					var configurationData = UserSpecificCache.GetPageConfigurationData(page.ConfigurationStorageID);
					ObjectGraphSerializer.Deserialize(configurationData, silverlightPageViewModel);
                    if (silverlightPageViewModel.Root != null)
                        foreach (var child in silverlightPageViewModel.Root.GetChildrenOneLevel<IFormComponent>())
                        {
                            IFormComponent formComponent = child;
                            // The second argument is the first IsDefault entry of the whole Pages
                            // array, whatever its type, not the page currently being examined.
                            if (HasViewForMobile(formComponent, silverlightPageViewModel.ViewData.Pages.FirstOrDefault(p => p.IsDefault), pages, silverlightPageViewModel.ViewData.Pages))
                            {
                                break;
                            }
                        }
				}
			}
			return pages.ToArray();
		}
		#endregion
	}
}
