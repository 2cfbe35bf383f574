/*
 * Serves HTML fragments and JSON to client-side controls: Active Directory search results as list
 * items, a calendar editor view and its value submission, folder timeline action buttons and item
 * lists, and a data-definition picker and tree node. Markup built as strings runs keys and labels
 * through HttpUtility.HtmlEncode, while the other actions render partial views fed through
 * ViewData or ViewBag. Timeline refresh reads a model from ControlDataCache by key and only falls
 * back to the folder service on a cache miss. Calendar submission writes back through SetValue
 * into the editing context named by id and path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using TorveNor.Data.ORMapper;
using TorveNor.Data.DataTypes;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Actions;
using Welnotec.Components;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TorveNor.ServiceLayer.Actions.Common;
using TorveNor.Utilities.Data;
using System.Web;
using TorveNor;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.Accounts.ActiveDirectory;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.ServiceLayer;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Models;
using ZalvoVia.Mvc.Host.Models.Folder;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using ZalvoVia.Mvc.Host.Tree;
using ZalvoVia.Mvc.Host.Models.Tree;
using ZalvoVia.Security;
using UserContextHolder = ZalvoVia.Security.UserContextHolder;

namespace ZalvoVia.Mvc.Host.Controllers
{
	public partial class ActionController : DecisionsController
	{
		[DecisionsAuthorize]
		public ActionResult SearchADContent(string target, string isOrgUnit, string ounit, string searchText)
		{
			// Returns a JSON array of <li> strings, which is empty when searchText is null or
			// empty.
			var lChildNodes = new List<string>();

			if (!string.IsNullOrEmpty(searchText))
			{
				var lSerializer = new JavaScriptSerializer();
				// JavaScriptSerializer turns a JSON object into a Dictionary<string, object>, so
				// the as-cast on the next line yields null for arrays or scalars.
				var lObject = lSerializer.Deserialize(target, typeof(object));
				var lRegistration = ActiveDirectoryHelper.GetActiveDirectoryServerRegistation(lObject as Dictionary<string, object>);
				// Only the exact, case-sensitive "True" limits the search to organizational units,
				// so "true" searches everything.
				var lSearchOnlyOU = isOrgUnit == "True" ? true : false;
				var lServices = new ActiveDirectoryServicesClient();
				string[] lResult = lServices.SearchListForActiveDirectory(ContextHolder.GetCurrentUserContext(), lRegistration, searchText, lSearchOnlyOU);

				var lDict = new Dictionary<string, string>();
				// Without a resolved registration the dictionary stays empty, so the response is
				// an empty array even though the search was sent.
				if (lRegistration != null)
				{
					lDict = ActiveDirectoryHelper.GetFolderDictionary(lResult.ToArray(), ounit);
				}
				// Keys are ids and values are display names, so the list is ordered alphabetically
				// by what the user sees.
				var lSortedDict = from entry in lDict orderby entry.Value ascending select entry;
				foreach (KeyValuePair<string, string> pair in lSortedDict)
				{
					// Registrations that import organizational units emit items carrying an id
					// attribute, while all others emit leaf items that carry the key in
					// data-folder-id.
					if (lRegistration != null && lRegistration.SyncOption == ActiveDirectorySyncOption.ImportOrganizationalUnits)
					{
						lChildNodes.Add("<li id='" + HttpUtility.HtmlEncode(pair.Key) + "'>" + HttpUtility.HtmlEncode(pair.Value) + "</li>");
					}
					else
					{
						lChildNodes.Add("<li class='jstree-leaf well-set' data-folder-id='" + HttpUtility.HtmlEncode(pair.Key) + "'>" + HttpUtility.HtmlEncode(pair.Value) +
						                "</li>");
					}
				}

				return Json(lChildNodes.ToArray());
			}
            return Json(lChildNodes.ToArray());
		}

		[HttpGet]
		[DecisionsHidden(true)]
		[DecisionsAuthorize]
		public ActionResult GetCalendarView(SilverCalendar calendar, bool IsCalendarEditor, string EditingContextId, string Path, bool IsDate, bool IsNullable, string ShowRTEFilter, string callbkRTEFilter)
		{
			var silverCalendarComponentModel = new TypedSilverlightComponentModel<SilverCalendar>(calendar, null);
			
			// These flags are passed through unchanged for the calendar view to echo back to
			// SubmitCalendarEditorValue.
			ViewData["IsCalendarEditor"] = IsCalendarEditor;
			ViewData["EditingContextId"] = EditingContextId;
			ViewData["Path"] = Path;
			ViewData["IsDate"] = IsDate;
			ViewData["IsNullable"] = IsNullable;
			ViewData["ShowRTEFilter"] = ShowRTEFilter;
			ViewData["callbkRTEFilter"] = callbkRTEFilter;

			return View("~/Areas/HtmlPage/Views/Page/SilverCalendarView.cshtml", silverCalendarComponentModel);
		}

		[HttpPost]
		[DecisionsHidden(true)]
		[DecisionsAuthorize]
		public ActionResult SubmitCalendarEditorValue(string editingContextId, string path, string isDate, string isNullable, string value, string lastValue)
		{
			// An empty value becomes DateTime.MinValue, which is only a placeholder because every
			// branch that stores date checks value first; DateTime.Parse throws on unparsable
			// text.
			var date = string.IsNullOrEmpty(value) ? DateTime.MinValue : DateTime.Parse(value);
			// lastValue is parsed on every call, so it must be a valid date even when only value
			// is stored.
			var lastDate = DateTime.Parse(lastValue);
			// isDate and isNullable must be non-null, and any casing of "true" counts as true.
			var isDateVal = isDate.ToLower() == "true";
			var isNullableVal = isNullable.ToLower() == "true";
			if (isDateVal)
			{
				// Nullable fields store a Date, or null when value is empty. Non-nullable fields
				// store the parsed value.
				if (isNullableVal)
				{
					SetValue(editingContextId, path, !string.IsNullOrEmpty(value) ? new Date(date) : null);
				}
				else
				{
					// A non-nullable date field with an empty value keeps its current value,
					// because SetValue is skipped.
					if (!string.IsNullOrEmpty(value))
					{
						SetValue(editingContextId, path, date);
					}
				}
			}
			else
			{
				// For non-date fields the nullable case mirrors the date case, while the
				// non-nullable case stores lastDate and ignores value entirely.
				if (isNullableVal)
					SetValue(editingContextId, path, !string.IsNullOrEmpty(value) ? new Date(date) : null);
				else
					SetValue(editingContextId, path, lastDate);
			}
			return new EmptyResult();
		}

		[DecisionsAuthorize]
		public ActionResult GetActionsForFolderTimelineItem(string folderId, string typeName, string entityId)
		{
			CommonActionServiceClient lActionService = new CommonActionServiceClient();
			AbstractUserContext lUserContext = UserContextHolder.GetCurrentUserContext();
			// Headers are requested for a single action type, the default EntityActionType value.
			ActionHeader[] lActionHeaders = lActionService.GetActionHeadersForAnyEntity(lUserContext, new[] { default(EntityActionType) }, typeName, entityId);

			// The key is a category or an action name; the tuple holds entityId, folderId, the
			// actions under that key, and whether the key is a category.
			Dictionary<string, Tuple<string, string, ActionHeader[], bool>> categoryActionsDic = new Dictionary<string, Tuple<string, string, ActionHeader[], bool>>();
			foreach (ActionHeader actionHeader in lActionHeaders ?? new ActionHeader[] { })
			{
				if (!string.IsNullOrEmpty(actionHeader.Category))
				{
					if (categoryActionsDic.ContainsKey(actionHeader.Category))
					{
						// Tuples are immutable, so the array is copied, extended and stored in a
						// new tuple under the same category.
						List<ActionHeader> actionHeadersList = new List<ActionHeader>(categoryActionsDic[actionHeader.Category].Item3.ToList());
						actionHeadersList.Add(actionHeader);
						categoryActionsDic[actionHeader.Category] = new Tuple<string, string, ActionHeader[], bool>(entityId, folderId, actionHeadersList.ToArray(), true);
					}
					else
					{
						categoryActionsDic.Add(actionHeader.Category, new Tuple<string, string, ActionHeader[], bool>(entityId, folderId, new[] { actionHeader }, true));
					}
				}
				else
				{
					// hide navigate actions that nav to same path
					if (actionHeader is NavigateActionHeader)
					{
						// A navigate action whose target equals the current folderId is dropped,
						// since it would lead back to the same place.
						var navigatePath = (actionHeader as NavigateActionHeader).FolderId;
						if (folderId != navigatePath)
						{
							// Dictionary.Add throws ArgumentException when two uncategorized
							// actions share a name or a name matches a category already added.
							categoryActionsDic.Add(actionHeader.Name, new Tuple<string, string, ActionHeader[], bool>(entityId, folderId, new[] { actionHeader }, false));
						}
					}
					else
					{
						categoryActionsDic.Add(actionHeader.Name, new Tuple<string, string, ActionHeader[], bool>(entityId, folderId, new[] { actionHeader }, false));
					}

				}
			}

			// plain actions come before categories
			var categoryActionsDicSorted = categoryActionsDic.OrderBy(dic => dic.Value.Item4).ThenBy(dic => dic.Key).ToDictionary(p => p.Key, p => p.Value);
			List<string> buttons = new List<string>();
			foreach (KeyValuePair<string, Tuple<string, string, ActionHeader[], bool>> keyValuePair in categoryActionsDicSorted)
			{
				if (keyValuePair.Value.Item3 != null)
				{
					// Each button carries only the first header's ActionUniqueName, which for a
					// category is the first action in the order received; IsCategory renders as
					// "True" or "False".
					buttons.Add("<span "
								+ "actionUniqueName='" + HttpUtility.HtmlEncode(keyValuePair.Value.Item3.First().ActionUniqueName) + "'"
								+ "IsCategory='" + keyValuePair.Value.Item4 + "'"
								+ " class='FolderTimeLineItemAction FolderTimeLineItemText FolderDataTimelineAction'>" + HttpUtility.HtmlEncode(keyValuePair.Key) + "</span>");
				}
			}
			return Json(buttons);
		}

		
		/// <summary>
		/// Renders the posted JSON model as is, with no service call; the as-cast leaves model null
		/// when the JSON is the literal null.
		/// </summary>
		public ActionResult GetTimeLineItems(string entityid, string data)
		{
			FolderTimeLineDataModel model = JsonConvert.DeserializeObject(data, typeof(FolderTimeLineDataModel)) as FolderTimeLineDataModel;
			return PartialView("~/Areas/HtmlPage/Views/Page/FolderTimeLineListItemsView.cshtml", model);
		}
		[DecisionsAuthorize]
		public ActionResult RefreshFolderTimeLineList(string showHidden, string showInReverse, string filters, string folderId, string folderTimeItemsKey, bool showPendingAssignment = false)
		{
			// Only the lowercase "true" enables hidden events or reverse order.
			bool showHiddenEvents = showHidden == "true";
			bool showReverse = showInReverse == "true";
			// Filters are joined by "#,#" and empty parts are dropped, so "A#,#B#,#" gives ["A",
			// "B"]; a null filters string throws.
			var filtersArray = filters.Split(new string[] { "#,#" }, StringSplitOptions.RemoveEmptyEntries);

			FolderTimeLineDataModel model = new FolderTimeLineDataModel
			{
				items = new List<FolderTimeLineItem>()
			};
			// On a cache hit the cached model is used directly, so showPendingAssignment and the
			// service sort apply only on a miss.
			ControlDataModel cachedModel = ControlDataCache.GetControlData(folderTimeItemsKey);
			
			FolderTimeLineDataModel folderTimeLineDataModel = null;
			if (cachedModel != null)
			{
				folderTimeLineDataModel = (FolderTimeLineDataModel)cachedModel.Model;
			}
			else
			{
				var rawFolderData = ServiceHolder.FolderService.GetFolderEntitySummaries(ContextHolder.GetCurrentUserContext(), folderId);
				var convertedFolderData = new List<FolderTimelineData>();
				var converted = rawFolderData.Select(FolderTimelineData.GetFolderTimelineData).ToArray();

				// Items sort by creation date, then by Percentage as an integer with empty
				// counting as 0; a non-numeric Percentage makes Convert.ToInt32 throw.
				var sorted = converted.OrderBy(f => f.CreatedOnDate).ThenBy(p => string.IsNullOrEmpty(p.Percentage) ? 0 : Convert.ToInt32(p.Percentage)).ToArray();

				// if showing all states then don't show pending assignment
				if (showPendingAssignment == false)
				{
					// Matching is on this exact state string, so any other spelling is kept.
					var removePendingAssignment = sorted.Where(f => f.AssignmentState != "Pending State Change").ToArray();
					convertedFolderData.AddRange(removePendingAssignment);
				}
				else
				{
					convertedFolderData.AddRange(sorted);
				}

				folderTimeLineDataModel = TimeLineHelper.GetFolderTimeLineDataModel(convertedFolderData.ToArray());
			}

			if (folderTimeLineDataModel != null)
			{
				
				// Only show events matching filter(s)
				foreach (string filter in filtersArray)
				{
					// Each filter appends its matches, so a filter listed twice adds the same
					// items twice; an empty filter list yields no items.
					model.items.AddRange(folderTimeLineDataModel.items.Where(f => f.ImageType.ToString() == filter).ToArray());
				}
			}

			var visibleItems = new List<FolderTimeLineItem>();

			var itemsList = showHiddenEvents
				? model.items.ToArray()
				: model.items.Where(f => f.IsHidden == false).ToArray();

			// This sort replaces the order from the filter loop, and because OrderBy is stable,
			// items with equal dates keep their filter order.
			visibleItems = showReverse
				? itemsList.OrderByDescending(f => f.CreatedOnDate).ToList()
				: itemsList.OrderBy(f => f.CreatedOnDate).ToList();

			var visibleModel = TimeLineHelper.GetFolderTimeLineDataModel(visibleItems.ToArray());
			return PartialView("~/Areas/HtmlPage/Views/Page/FolderTimeLineListItemsView.cshtml", visibleModel);
		}

		[DecisionsAuthorize]
		public ActionResult GetDataDefinitionPicker(string contextId, string pathString, string isInput, string sessionId)
		{
			// Any casing of "true" selects Input and every other value selects Output; a null
			// isInput throws.
			DataDescriptionType dd = isInput.ToLower() == "true" ? DataDescriptionType.Input : DataDescriptionType.Output;

			ViewBag.ContextId = contextId;
			ViewBag.PathString = pathString;
			ViewBag.DataDescriptionType = dd;
			ViewBag.SessionId = sessionId;

			return PartialView("~/Views/Action/PropertyGrid/DataDefinitionPicker.cshtml");
		}

		public ActionResult GetDataDescriptionTreeView(IHtmlNodeModel node)
		{
			// A null node returns an empty response rather than a view.
			if (node == null) return new EmptyResult();

			FolderForTreeViewModel folderVm = null;

			// Builds a folder record from the node label alone, with empty ids and paths, visible
			// in the tree and marked as having subfolders.
			folderVm = new FolderForTreeViewModel()
			{
				FolderForTree = new TorveNor.ServiceLayer.Services.Folder.FolderForTree()
				{
					FolderID = string.Empty,
					FolderName = node.Label,
					FolderTypeName = "Folder",
					CreatedBy = string.Empty,
					Hidden = false,
					FullPath = string.Empty,
					EntityFolderID = string.Empty,
					ShowInTree = true,
					SubMenuBehavior = SubMenuBehavior.None,
					SubMenuGroupName = string.Empty,
					HasSubFolders = true
				}
			};

			return PartialView("~/Views/Shared/DisplayTemplates/FolderForTreeViewModel.cshtml", folderVm);
		}
	}
}
