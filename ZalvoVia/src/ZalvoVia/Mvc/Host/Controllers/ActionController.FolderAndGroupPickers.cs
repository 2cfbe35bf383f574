/*
 * Serves the AJAX endpoints behind picker and property-grid editors. These cover folder tree
 * nodes, folder and entity searches, group and account pickers, element registration trees,
 * free-text date parsing, service catalog reordering and actions applied to many entities at once.
 * Most endpoints take the current user context, which some replace with a SessionUserContext built
 * from a session id, and pass the request to a service from ServiceHolder. They answer with an
 * EmptyResult, JSON, raw HTML list items or a partial view. Multi-entity actions read a JSON array
 * of EntityAction from entityInfo. Editor values are written through SetValue, keyed by editing
 * context id and comma-separated path.
 */
using TorveNor.Data.ORMapper;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Actions.Common;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Services.Theme;
using TorveNor.ServiceLayer.Services.Groups;
using TorveNor.ServiceLayer.Services.ServiceCatalog;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities;
using Newtonsoft.Json;
using Welnotec.Components;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Models;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using ZalvoVia.Security;
using ContextProviderNodeModel = ZalvoVia.Mvc.Host.Models.PropertyGrid.ContextProviderNodeModel;
using System.Globalization;
using TorveNor.Design.Report.Service;

namespace ZalvoVia.Mvc.Host.Controllers
{
    public partial class ActionController : DecisionsController
    {
        /// <summary>
        /// Builds one tree node for rootFolderId and renders it with the shared
        /// FolderForTreeViewModel display template. A null return from an MVC action reaches the
        /// browser as an empty response, so an empty id and an unknown folder both produce no
        /// markup.
        /// </summary>
        public ActionResult GetFolderTreeView(string rootFolderId, string sessionID = null)
        {
            // Checked before any service call, so an empty id never reaches the folder service.
            if (string.IsNullOrEmpty(rootFolderId))
                return null;
            FolderServiceClient service = ServiceHolder.FolderService;
            AbstractUserContext currentUserContext = ContextHolder.GetCurrentUserContext();

            // A non-empty sessionID replaces the logged-in user's context, so the folder is loaded
            // as the owner of that session sees it.
            if (!String.IsNullOrEmpty(sessionID))
            {
                currentUserContext = new SessionUserContext { SessionValue = sessionID };
            }
            Folder folder = service.GetByID(currentUserContext, rootFolderId);

            FolderForTreeViewModel result = null;

            if (folder != null)
            {
                // The folder's fields are copied into a flat FolderForTree. SessionID is copied
                // onto the model as well, so requests the template makes for child folders can
                // carry the same session.
                result = new FolderForTreeViewModel
                {
                    FolderForTree = new FolderForTree
                        {
                            FolderID = folder.FolderID,
                            FolderName = folder.EntityName,
                            FolderTypeName = folder.FolderTypeName,
                            CreatedBy = folder.CreatedBy,
                            Hidden = folder.Hidden,
                            FullPath = folder.FullPath,
                            EntityFolderID = folder.EntityFolderID,
                            ShowInTree = folder.ShowInTree,
                            SubMenuBehavior = folder.SubMenuBehavior,
                            SubMenuGroupName = folder.SubMenuGroupName,
                            HasSubFolders = folder.HasSubFolders
                        },

                    SessionID = sessionID
                };
                return PartialView("~/Views/Shared/DisplayTemplates/FolderForTreeViewModel.cshtml", result);
            }
            return null;
        }
        
        /// <summary>
        /// Wraps the posted radio button list in a typed component model and renders it with the
        /// HtmlPage area view.
        /// </summary>
        public ActionResult GetRadioButtonListView(SilverRadioButtonList radioButtonList)
        {
           var model = new TypedSilverlightComponentModel<SilverRadioButtonList>(radioButtonList, null);
           return View("~/Areas/HtmlPage/Views/Page/SilverRadioButtonListView.cshtml", model);
        }

        /// <summary>
        /// Writes selectedValue into the editing context at path through the shared SetValue
        /// helper. Nothing is returned to render.
        /// </summary>
        public ActionResult SubmitRadioListEditorValue(string editingContextId, string path, string selectedValue)
        {
            SetValue(editingContextId, path, selectedValue);
            return new EmptyResult();
        }

        /// <summary>
        /// Uses Contains matching, so any folder the service matches anywhere within searchString
        /// is returned, serialized as JSON.
        /// </summary>
        public ActionResult GetSearchFoldersResult(string searchString)
        {
            var service = ServiceHolder.FolderService;
            var result = service.Search(ContextHolder.GetCurrentUserContext(), searchString, QueryMatchType.Contains);
            return Json(result);
        }

        /// <summary>
        /// Returns HTML list items for an entity picker's search box. When the model names element
        /// types, configurations are searched. Otherwise entities of the model's entity types are
        /// searched under RootFolderId using FolderSearchType.Containing.
        /// </summary>
        public ActionResult GetSearchEntityResult(EntityPickerContentModel model, string searchString)
        {
            var elementTypes = model.ElementTypes;
            var entityTypeInfos = model.EntityTypeInfos;
            var rootFolderId = model.RootFolderId;
            
            var service1 = ServiceHolder.CommonActionService;
            object[] objArray = null;
            if ((elementTypes != null) && (elementTypes.Length > 0))
            {
                objArray = service1.SearchConfigurations(ContextHolder.GetCurrentUserContext(), searchString, elementTypes);
            }
            else
            {
                objArray = service1.SearchEntities(ContextHolder.GetCurrentUserContext(), searchString, entityTypeInfos,
                      true, false, null, null, false, false, null, null, null, rootFolderId,
                      FolderSearchType.Containing);
            }
            // No matches, or a null result, return null, which gives an empty response instead of
            // an empty list.
            if ((objArray != null) && (objArray.Length > 0))
            {
                var htmlString = String.Empty;
                foreach (EntityHeaderData data in (objArray as EntityHeaderData[]))
                {
                    // The data-entityId attribute is single-quoted, so both name and id are
                    // HTML-encoded, and HtmlEncode also escapes apostrophes. For example, name
                    // "A&B" with id "42" gives <li data-entityId='42'>A&amp;B</li>.
                    htmlString += string.Format("<li data-entityId='{1}'>{0}</li>", HttpUtility.HtmlEncode(data.EntityName), HttpUtility.HtmlEncode(data.Id));
                }

                return Content(htmlString);
            }
            return null;
        }

        /// <summary>
        /// Looks up each comma-separated group name and hands the resulting groups to the action
        /// named actionUniqueName for entityId. A null or whitespace-only list skips the split, so
        /// an empty array is passed.
        /// </summary>
        public ActionResult PickGroups(string actionUniqueName, string entityId, string getAllListGroups)
        {
            GroupServiceClient svc = new GroupServiceClient();
            List<Group> listgroupsTemp = new List<Group>();
            List<string> list_allGroups = new List<string>();
            if (!string.IsNullOrWhiteSpace(getAllListGroups))
               list_allGroups = getAllListGroups.Split(',').ToList();
            // Names are not trimmed. For "Admins, Editors" the second lookup is for " Editors"
            // with the leading space.
            foreach (var groupname in list_allGroups)
            {
               var groupobj = svc.GetByGroupName(ContextHolder.GetCurrentUserContext(), groupname);   
               listgroupsTemp.Add(groupobj);
            }

            var service = ServiceHolder.CommonActionService;
            service.PickGroups(ContextHolder.GetCurrentUserContext(), actionUniqueName, entityId, listgroupsTemp.ToArray());
            return new EmptyResult();
        }

        /// <summary>
        /// Applies one group selection to every entity action in the entityInfo JSON array. Group
        /// names are resolved the same way as in PickGroups.
        /// </summary>
        public ActionResult MultiPickGroups(string entityInfo, string getAllListGroups)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            GroupServiceClient svc = new GroupServiceClient();
            EntityAction[] entityActions = serializer.Deserialize<EntityAction[]>(entityInfo);
            List<Group> listgroupsTemp = new List<Group>();
            // There is no blank check here, unlike in PickGroups. An empty string splits into one
            // empty name, which is then looked up.
            string[] list_allGroups = getAllListGroups.Split(',');
            foreach (var groupname in list_allGroups)
            {
                var groupobj = svc.GetByGroupName(ContextHolder.GetCurrentUserContext(), groupname);
                listgroupsTemp.Add(groupobj);
            }
            var service = ServiceHolder.CommonActionService;
            service.MultiPickGroups(ContextHolder.GetCurrentUserContext(), entityActions, listgroupsTemp.ToArray());
            return new EmptyResult();
        }


        /// <summary>
        /// Follows the same pattern as PickGroups, but each comma-separated entry is an email
        /// address resolved to an account. Blank input passes an empty array.
        /// </summary>
        public ActionResult PickAccounts(string actionUniqueName, string entityId, string getAllListAccounts)
        {
            var svc = ServiceHolder.AccountService;
            List<Account> listaccountsTemp = new List<Account>();
            List<string> getAllListAccountsEmail = new List<string>();
            if (!string.IsNullOrWhiteSpace(getAllListAccounts))
               getAllListAccountsEmail = getAllListAccounts.Split(',').ToList();
            foreach (var word in getAllListAccountsEmail)
            {
               var accountobj = svc.GetByEmail(ContextHolder.GetCurrentUserContext(), word);   
               listaccountsTemp.Add(accountobj);
            }
            var service = ServiceHolder.CommonActionService;
            service.PickAccounts(ContextHolder.GetCurrentUserContext(), actionUniqueName, entityId, listaccountsTemp.ToArray());
            return new EmptyResult();
        }

        /// <summary>
        /// Lists a folder's entities as HTML list items for the entity picker. A non-empty folderId
        /// overrides the model's RootFolderId, so the same model can browse into subfolders.
        /// </summary>
        public ActionResult LoadEntities(EntityPickerContentModel model, string folderId)
        {
            var rootFolderId = string.IsNullOrEmpty(folderId) ? model.RootFolderId : folderId;
            var entityTypeInfos = model.EntityTypeInfos;
            var elementTypeInfos = model.ElementTypes;

            EntitySearchReturn entityResult = null;

            // "Favorites", "Recent" and a null id skip the lookup. entityResult stays null, so the
            // method returns null and the response is empty.
            if (rootFolderId != "Favorites" && rootFolderId != "Recent" && rootFolderId != null)
            {
                var service = ServiceHolder.CommonActionService;
                AbstractUserContext abstractUserContext = ContextHolder.GetCurrentUserContext();
                // The model's SessionID, when set, replaces the current user context, as in
                // GetFolderTreeView.
                if (!String.IsNullOrEmpty(model.SessionID))
                {
                    abstractUserContext = new SessionUserContext { SessionValue = model.SessionID };
                }
                // When element types are given, element registration entities are listed instead
                // of plain entities. Both calls ask for at most 200 results.
                if (elementTypeInfos != null && elementTypeInfos.Length > 0)
                    entityResult = service.GetElementRegistrationEntitiesForFolder(abstractUserContext, rootFolderId, entityTypeInfos, elementTypeInfos, 200);
                else
                    entityResult = service.GetEntitiesForFolder(abstractUserContext, rootFolderId, entityTypeInfos, 200);
            }
            
            var result = String.Empty;
            if (entityResult != null)
            {
                // Items are sorted by name before the markup is built. Names and ids are encoded
                // as in GetSearchEntityResult.
                var orderedEntityList = entityResult.EntityIdentifiers.OrderBy(entity => entity.Name); 

                foreach (EntityIdentifier data in orderedEntityList)
                {
                    result += string.Format("<li data-entityId='{1}'>{0}</li>", HttpUtility.HtmlEncode(data.Name), HttpUtility.HtmlEncode(data.Id));
                }

                return Content(result);
            }
            return null; 
        }

        /// <summary>
        /// Renders the date and time picker view with its settings in ViewData. Two keys are
        /// renamed: LoadReportRTEOpenClose is stored as "LoadReportRTEOpenCloseDTP" and
        /// ShowRTEFilter as "ShowRTEFilterDTP".
        /// </summary>
        public ActionResult DateAndTimePicker(string name, string id, string timePickerDisplay, string path, string editingContextid, string LoadReportRTEOpenClose, string ShowRTEFilter)
        {
            ViewData["DateAndTimeEditorInstanceId"] = id;
            ViewData["name"] = name;
            ViewData["timePickerDisplay"] = timePickerDisplay;
            ViewData["Path"] = path;
            ViewData["EditingContextID"] = editingContextid;
            ViewData["LoadReportRTEOpenCloseDTP"] = LoadReportRTEOpenClose;
            ViewData["ShowRTEFilterDTP"] = ShowRTEFilter;

            return View("~/Views/Action/PropertyGrid/DateAndTimePicker.cshtml");
        }

        /// <summary>
        /// Parses typed date text against a base date and returns a JSON dictionary. IsValidInput
        /// and ParseDate are always set; ParseDate is formatted with dateTimeFormat, or is empty
        /// when nothing parsed. ToShowError is added only in the cases below. IsNameMatched appears
        /// only when the parse failed.
        /// </summary>
        public ActionResult ParseTextDate(string selectedDateTimeValue, string currentText, string dateTimeFormat)
        {
            bool result = false;
            Dictionary<string, string> outputModel = new Dictionary<string, string>();

            DateTime? currentDateTime = null;
            int hoursMinutesSeconds;

            // The base date is now, or the selected value. Now goes through ToString and Parse in
            // the current culture, and the default pattern has no fractional seconds, so those are
            // dropped.
            if (selectedDateTimeValue == null)
                currentDateTime = DateTime.Parse(DateUtilities.Now().ToString());
            else
                currentDateTime = DateTime.Parse(selectedDateTimeValue);

            DateTime? parseDateTime = DateUtilities.ParseTextDate(currentDateTime, currentText, out result, CultureInfo.CurrentCulture, dateTimeFormat);
            if (result)
            {
                outputModel.Add("IsValidInput", "true");
                // ToShowError is true only for a bare integer 0 to 59 written in canonical form.
                // For example, "45" gives true, while "045" and "+5" give false because they
                // differ from ToString(), and "75" gives false because it is out of range.
                if (int.TryParse(currentText, out hoursMinutesSeconds))
                {
                    if (currentText == hoursMinutesSeconds.ToString() && hoursMinutesSeconds >= 0 && hoursMinutesSeconds < 60)
                    {
                        outputModel.Add("ToShowError", "true");
                    }
                    else
                        outputModel.Add("ToShowError", "false");
                }
                if (parseDateTime.HasValue)
                {
                    outputModel.Add("ParseDate", parseDateTime.Value.ToString(dateTimeFormat, CultureInfo.CurrentCulture));
                }
                else
                {
                    outputModel.Add("ParseDate", "");
                }
             
            }
            else
            {
                outputModel.Add("IsValidInput", "false");
                if (int.TryParse(currentText, out hoursMinutesSeconds))
                {
                    if (currentText == hoursMinutesSeconds.ToString() && hoursMinutesSeconds >= 0 && hoursMinutesSeconds < 60)
                    {
                        outputModel.Add("ToShowError", "true");
                    }
                    else
                        outputModel.Add("ToShowError", "false");
                }
                    
                else if (currentText != null && currentText.Length == 3)
                {
                    if (char.IsDigit(currentText[0]) && char.IsDigit(currentText[1]) && currentText[2] == '.')
                    {
                        outputModel.Add("ToShowError", "true");
                    }
                    else
                        outputModel.Add("ToShowError", "false");
                }
                // Checks whether the parser returned any value at all, even though it reported
                // failure, and records that as IsNameMatched.
                if (DateUtilities.ParseTextDate(currentDateTime, currentText, out result, CultureInfo.CurrentCulture, dateTimeFormat) != null)
                {
                    outputModel.Add("IsNameMatched", "true");
                }
                else
                {
                    outputModel.Add("IsNameMatched", "false");
                }
                if (parseDateTime.HasValue)
                {
                    outputModel.Add("ParseDate", parseDateTime.Value.ToString(dateTimeFormat, CultureInfo.CurrentCulture));
                }
                else
                {
                    outputModel.Add("ParseDate", "");
                }
            }

            return Json(outputModel);
        }

        /// <summary>
        /// Renders the top level of the element registration picker. The element types and filter
        /// are read from the editor at path, and elements are loaded across the user's root
        /// folders.
        /// </summary>
        public ActionResult LoadElementRegistrationPickerTree(string editingContextId, string path)
        {
            var elementForTree = new ElementForTree();
            var result = new List<ElementForTree>();
            List<string> folders = new List<string>();
            var userContext = ContextHolder.GetCurrentUserContext();
            string[] editPath = path.Split(',');
            // path is the comma-joined list of node names that leads to the editor within the
            // editing context.
            var runtimeNode = ServiceHolder.ContextProviderService.GetPartialSnapshot(ContextHolder.GetCurrentUserContext(), editingContextId, editPath);
            var folderList = ServiceHolder.FolderService.GetMyRootFolders(userContext);

            foreach (Folder item in folderList)
            {
                folders.Add(item.FolderID);
            }


            var runtimeModel = new ContextProviderNodeModel();
            runtimeModel.EditingContextID = editingContextId;
            runtimeModel.ContextProviderNode = runtimeNode;
            runtimeModel.Path = editPath;

            // The editor's first configuration value must be an ElementType[], or this cast
            // throws. The second value becomes null when it is not a
            // BaseElementRegistrationFilter.
            var elementType = (ElementType[])runtimeModel.ContextProviderNode.EditorConfigurationValues[0].OutputValue;
            var filter = runtimeModel.ContextProviderNode.EditorConfigurationValues[1].OutputValue as BaseElementRegistrationFilter;

            var elements = ServiceHolder.ConfigurationStorageService.GetElementsForTree(userContext, folders.ToArray(), false, true, elementType, filter);

            // When nothing is found, a single empty node named "Root" is rendered so the view has
            // a tree to show.
            if (elements.Length == 0)
            {
                elementForTree.Name = "Root";
                result.Add(elementForTree);
            }
            else
            {
                foreach (var item in elements)
                {
                    // Only top-level entries with children are kept. A folder holding no matching
                    // elements does not appear.
                    if (item.Children.Length > 0)
                        result.Add(item);
                }
            }

            return PartialView("~/Views/Action/PropertyGrid/ElementRegistrationPickerContent.cshtml", result.ToArray());
        }

        /// <summary>
        /// Loads the children of one folder for the same picker, reading the element types and
        /// filter from the editor exactly as LoadElementRegistrationPickerTree does. The children
        /// are returned as JSON for lazy expansion.
        /// </summary>
        public ActionResult LoadSubElementRegistrationPickerTree(string editingContextId, string path, string folderId)
        {
            var userContext = ContextHolder.GetCurrentUserContext();
            string[] editPath = path.Split(',');
            var runtimeNode = ServiceHolder.ContextProviderService.GetPartialSnapshot(ContextHolder.GetCurrentUserContext(), editingContextId, editPath);

            var runtimeModel = new ContextProviderNodeModel();
            runtimeModel.EditingContextID = editingContextId;
            runtimeModel.ContextProviderNode = runtimeNode;
            runtimeModel.Path = editPath;

            var elementType = (ElementType[])runtimeModel.ContextProviderNode.EditorConfigurationValues[0].OutputValue;
            var filter = runtimeModel.ContextProviderNode.EditorConfigurationValues[1].OutputValue as BaseElementRegistrationFilter;

            var elements = ServiceHolder.ConfigurationStorageService.GetSubElementsForTree(userContext, folderId, true, elementType, filter);

            return Json(elements);
        }

        /// <summary>
        /// Stores the picked element's id at path in the editing context.
        /// </summary>
        public ActionResult SetElementRegistrationPickerValue(string editingContextId, string entityId, string path)
        {
            SetValue(editingContextId, path, entityId);
            return new EmptyResult();
        }

        /// <summary>
        /// Resolves themeName to an id and makes that theme the default for the current user.
        /// </summary>
        public ActionResult UpdateThemeValue(string editingContextId, string path, string themeName)
        {
            var userContext = ContextHolder.GetCurrentUserContext();
            string themeId = ServiceHolder.ThemeService.GetThemeIdByName(userContext, themeName);
            ServiceHolder.ThemeService.SetDefaultTheme(userContext, themeId);
            return new EmptyResult();
        }

        /// <summary>
        /// Saves a new display order for service catalog items and re-renders the catalog partial
        /// in row display. keys is '|'-separated, and each item's position becomes its
        /// CatalogItemOrder. For example, "a|b|c" gives a=0, b=1 and c=2.
        /// </summary>
        public ActionResult ReorderItems(string entityId, string folderId, string componentId, string keys)
        {
            List<ServiceCatalogItem> scItems = new List<ServiceCatalogItem>();
            var context = ContextHolder.GetCurrentUserContext();
            // A null keys skips the loop, so the view renders an empty item array.
            string[] dragDropKeysValue = keys?.Split('|');
            if (dragDropKeysValue != null)
            {
                ServiceCatalogServiceClient svc = new ServiceCatalogServiceClient();
                for (int i = 0; i < dragDropKeysValue.Length; i++)
                {
                    ReorderItemKeyValuePair reorderItem = new ReorderItemKeyValuePair();
                    // Each piece already contains no '|' after the outer split, so this split
                    // returns the piece unchanged.
                    reorderItem.Key = dragDropKeysValue[i].Split('|')[0];
                    var scitem = svc.GetByID(context, reorderItem.Key);
                    scitem.CatalogItemOrder = i;
                    scItems.Add(scitem);
                    // Each item is saved as it is reached. If a later lookup fails, this method
                    // does not undo the saves already made.
                    svc.Save(context, scitem);
                }
            }
            ViewData["folderId"] = folderId;
            ViewData["componentId"] = componentId;
            ViewData["styleToDisplay"] = "RowDisplay";

           return View("~/Areas/HtmlPage/Views/Page/_PartialServiceCatalogView.cshtml", scItems.ToArray());
        }

        /// <summary>
        /// Runs the select-entity action actionName on entityId with selectedEntityId as the
        /// choice. Both ids are required. A non-empty sessionId runs the action under that
        /// session's context.
        /// </summary>
        public ActionResult SelectEntitiesAction(string sessionId, string actionName, string entityId, string selectedEntityId)
        {
            if (string.IsNullOrEmpty(entityId))
                throw new ArgumentNullException("entityId");
            if (string.IsNullOrEmpty(selectedEntityId))
                throw new ArgumentNullException("selectedEntityId");

             var  abstractUserContext = ContextHolder.GetCurrentUserContext();

            if (!String.IsNullOrEmpty(sessionId))
            {
                 abstractUserContext = new SessionUserContext { SessionValue = sessionId };
            }
            var service = ServiceHolder.CommonActionService;
            service.SelectEntityAction(abstractUserContext, actionName, entityId, selectedEntityId);
            return new EmptyResult();
        }

        /// <summary>
        /// Sets one title and description on every entity in the entityInfo JSON array. All three
        /// inputs must be non-empty.
        /// </summary>
        public ActionResult ProcessMultiTitleAndDescriptionAction(string entityInfo, string title, string description)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            var titleAndDescription = new TitleAndDescription();

            if (string.IsNullOrEmpty(entityInfo))
                throw new ArgumentNullException("entityInfo");
            if (string.IsNullOrEmpty(title))
                throw new ArgumentNullException("title");
            if (string.IsNullOrEmpty(description))
                throw new ArgumentNullException("description");

            // Title and description arrive URL-encoded and are decoded here, so "%20" and "+" both
            // become spaces. entityInfo is not decoded.
            titleAndDescription.Title = HttpUtility.UrlDecode(title);
            titleAndDescription.Description = HttpUtility.UrlDecode(description);
           
            EntityAction[] entityActions = serializer.Deserialize<EntityAction[]>(entityInfo);
            var service = ServiceHolder.CommonActionService;
            service.ProcessMultiTitleAndDescriptionAction(ContextHolder.GetCurrentUserContext(), entityActions, titleAndDescription);
            return new EmptyResult();
        }

        /// <summary>
        /// Returns void, which MVC turns into an empty response. value is filled by the model
        /// binder from the request.
        /// </summary>
        public void ProcessDateTimeAction(string actionUniqueName, string entityID, DateTime value)
        {
          var service = ServiceHolder.CommonActionService;
          service.ProcessDateTimeAction(ContextHolder.GetCurrentUserContext(), actionUniqueName, entityID, value);
        }

        /// <summary>
        /// Sends one text answer to every entity action in the entityInfo JSON array. Unlike title
        /// and description, answer is passed on without URL decoding.
        /// </summary>
        public ActionResult ProcessMultiTextAction(string entityInfo, string answer)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();

            if (string.IsNullOrEmpty(entityInfo))
                throw new ArgumentNullException("entityInfo");
            if (string.IsNullOrEmpty(answer))
                throw new ArgumentNullException("answer");

            EntityAction[] entityActions = serializer.Deserialize<EntityAction[]>(entityInfo);
            var service = ServiceHolder.CommonActionService;
            service.ProcessMultiTextAction(ContextHolder.GetCurrentUserContext(), entityActions, answer);
            return new EmptyResult();
        }

        /// <summary>
        /// Moves or assigns every entity in the entityInfo JSON array to folderId. Both inputs must
        /// be non-empty.
        /// </summary>
        public ActionResult MultiPickFolder(string entityInfo, string folderId)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();

            if (string.IsNullOrEmpty(entityInfo))
                throw new ArgumentNullException("entityInfo");
            if (string.IsNullOrEmpty(folderId))
                throw new ArgumentNullException("folderId");

            EntityAction[] entityActions = serializer.Deserialize<EntityAction[]>(entityInfo);
            var service = ServiceHolder.CommonActionService;
            service.MultiPickFolder(ContextHolder.GetCurrentUserContext(), entityActions, folderId);
            return new EmptyResult();
        }

        /// <summary>
        /// Builds a runtime editing context for report filters from contextID and renders it as a
        /// property grid. A null contextID, or a context the report service cannot build, returns
        /// null.
        /// </summary>
        public ActionResult ShowRTEFilters(string contextID, string instanceId, string ShowRTEFilter)
        {
            string editingContextId = string.Empty;
            AbstractUserContext userContext = ContextHolder.GetCurrentUserContext();
            if (contextID != null)
            {
                ReportViewServiceClient svc = ServiceHolder.ReportViewService;
                editingContextId = svc.BuildRuntimeEditContext(userContext, contextID);
                if (editingContextId == null)
                    return null;
                // The editor is registered first, and the snapshot is then taken with the id
                // returned by RegisterEditor, not the one from the report service. The view's
                // later edits target that registered context.
                var runtimeEditingContextID = ServiceHolder.ContextProviderService.RegisterEditor(userContext, editingContextId);
                var runtimeNode = ServiceHolder.ContextProviderService.GetSnapshot(userContext, runtimeEditingContextID);
                var runtimeModel = new ContextProviderNodeModel();
                runtimeModel.EditingContextID = runtimeEditingContextID;
                runtimeModel.ContextProviderNode = runtimeNode;
                // The open/close element name is made unique per instance by appending instanceId.
                // The controller's isMobileRequest flag is passed so the grid can adapt its
                // layout.
                ViewData["LoadReportRTEOpenClose"] = "LoadReportRTEOpenClose_" + instanceId;
                ViewData["ShowRTEFilter"] = ShowRTEFilter;
                ViewBag.IsMobileRequest = isMobileRequest;
                return PartialView("~/Views/Action/PropertyGrid/PropertyGridView.cshtml", runtimeModel);
            }

            return null;
        }

    }
}
