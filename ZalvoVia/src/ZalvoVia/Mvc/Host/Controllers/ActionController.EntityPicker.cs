/*
 * Serves the entity picker and a few property-grid editors. Most actions deserialize the client's
 * JSON SelectElementRegistrationTreeModel, adjust its settings or ViewBag, and render a partial
 * view; the dialog and control actions all end in EntityPickerControlView, which fills the ViewBag
 * the shared picker view reads. Search returns an HTML list fragment, and favorites return a
 * comma-joined id string. Picked or edited values are written back as a DataPair named "value".
 * Editing context ids beginning with "DynamicContextID_" go to the in-process
 * DynamicObjectContextProvider; all other ids go to ServiceHolder.ContextProviderService under the
 * current user's context.
 */
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using ZalvoVia.Security;
using TorveNor.Data;
using TorveNor.Data.DataTypes;
using TorveNor.Data.ORMapper;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Actions.Common;
using TorveNor.ServiceLayer.Services;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.Design.Flow;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;

namespace ZalvoVia.Mvc.Host.Controllers {
    public partial class ActionController : DecisionsController {
		/// <summary>
		/// Sets the value of a timespan editor.
		/// </summary>
		/// <param name="editingContextId"></param>
		/// <param name="path">The path to the property that is being set on the element by the context id.</param>
		/// <param name="timeSpanValue"></param>
		/// <returns></returns>
		public ActionResult TimeSpanValue(string editingContextId, string path, string timeSpanValue)
		{
			var temp = timeSpanValue;
			// timeSpanValue is read as days:hours:minutes:seconds, so "1:02:30:00" gives 1 day, 2
			// hours and 30 minutes. Fewer than four parts throws, a non-numeric part throws a
			// FormatException, and parts past the fourth are ignored.
			string[] tempSplit = temp.Split(':');
			int intDay = Convert.ToInt32(tempSplit[0]);
			// The TimeSpan constructor normalizes oversized components, so "0:0:90:0" becomes 1
			// hour 30 minutes.
			TimeSpan newTimeSpan = new TimeSpan(intDay, Convert.ToInt32(tempSplit[1]), Convert.ToInt32(tempSplit[2]), Convert.ToInt32(tempSplit[3]));
			// path holds the property path segments separated by commas. They are passed on as an
			// array that the provider walks from the root.
			string[] contextPath = path.Split(',');
			// An index of 0 means the id starts with the prefix. Such contexts live in
			// DynamicObjectContextProvider rather than in the context provider service.
			if (editingContextId.IndexOf("DynamicContextID_", StringComparison.InvariantCulture) == 0)
			{
				DynamicObjectContextProvider.SetValue(editingContextId, contextPath, newTimeSpan);
			}
			else
			{
				// The service expects the value wrapped in a DataPair named "value".
				DataPair value = new DataPair();
				value.Name = "value";
				value.OutputValue = newTimeSpan;
				ServiceHolder.ContextProviderService.SetValue(ContextHolder.GetCurrentUserContext(), editingContextId, contextPath, value);
			}
			return new EmptyResult();
		}
        
        /// <summary>
        /// Get entity picker dialog content only. 
        /// </summary>
        /// <returns></returns>        
        public ActionResult GetEntityPickerContent(string editorId, string pathString, string folderId, string entityPickerCallBack = "") {
            EntityPickerContentModel model = GetEntityPickerModel(editorId, pathString, folderId);
            // The callback name is handed to the view through ViewBag and is not checked here.
            ViewBag.CallBackFunction = entityPickerCallBack;
            return PartialView("~/Views/Action/PropertyGrid/EntityPickerContent.cshtml", model);
        }

        /// <summary>
        /// Get the entity picker control
        /// </summary>
        /// <returns></returns>
        public ActionResult GetEntityPickerControl(
            string contextId, 
            string pathString, 
            string currentfolderid,
            string data,
            string currentEntityName,
            string currentEntityId)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            // data is the serialized tree model from the client. It is also passed on unchanged so
            // that the view can send it back on later calls.
            SelectElementRegistrationTreeModel model = serializer.Deserialize(data, typeof(SelectElementRegistrationTreeModel)) as SelectElementRegistrationTreeModel;
            return EntityPickerControlView(contextId, model, currentfolderid, data, currentEntityName, currentEntityId);
        }

        public ActionResult GetAccountPickerControl(string instanceId)
        {
            // Builds a picker model from scratch, limited to the Account type with its default
            // settings. No folder, raw data or current selection is passed on.
            string accountTypeFullName = typeof(Account).FullName;
            SelectElementRegistrationTreeModel model = new SelectElementRegistrationTreeModel();
            model.EntityTypeInfos = new EntityTypeInfo[]
            {
                new EntityTypeInfo(){ 
                    EntityTypeName = accountTypeFullName
                }
            };
            model.Settings = EntityPickerSettings.GetDefaultSettings(accountTypeFullName, null, null);

            return EntityPickerControlView(instanceId, model, null, null, null, null);
        }

        /// <summary>
        /// Gets the entity picker dialog which holds the picker panel 
        /// </summary>
        /// <param name="contextId"></param>
        /// <param name="pathString"></param>
        /// <param name="currentfolderid"></param>
        /// <param name="data"></param>
        /// <param name="currentEntityName"></param>
        /// <param name="currentEntityId"></param>
        /// <param name="manageHiddens"></param>
        /// <returns></returns>
        public ActionResult GetEntityPickerDialog(
            string contextId,
            string pathString,
            string currentfolderid,
            string data,
            string currentEntityName,
            string currentEntityId,
            bool manageHiddens = true)
        {
            // These flags are set before delegating, because GetEntityPickerControl does not touch
            // them and the shared view reads them.
            ViewBag.ShowFolderButtonPanel = true;
            ViewBag.ManageHiddens = manageHiddens;
            return GetEntityPickerControl(contextId, pathString, currentfolderid, data, currentEntityName, currentEntityId);
        }

        /// <summary>
        /// Gets the picker dialog specifically for editing security principals
        /// </summary>
        /// <param name="contextId"></param>
        /// <param name="dialogEntityTypeName"></param>
        /// <param name="currentfolderid"></param>
        /// <param name="data"></param>
        /// <param name="currentEntityName"></param>
        /// <param name="currentEntityId"></param>
        /// <param name="manageHiddens"></param>
        /// <param name="showFolderButtonPanel"></param>
        /// <returns></returns>
        public ActionResult GetEntityPickerDialogForApprovalChain(
            string contextId,
            string dialogEntityTypeName,
            string currentfolderid,
            string data,
            string currentEntityName,
            string currentEntityId,
            bool manageHiddens = true,
            bool showFolderButtonPanel = true)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            // model and its Settings must come from data, because the switch below writes into
            // Settings.
            SelectElementRegistrationTreeModel model = serializer.Deserialize(data, typeof(SelectElementRegistrationTreeModel)) as SelectElementRegistrationTreeModel;

            // Matching is on the full type name. Any other name keeps the folder and title
            // settings that the client sent.
            switch (dialogEntityTypeName)
            {
                case "TorveNor.ServiceLayer.Services.Accounts.Account":
                    model.Settings.ShowFolders = PickerFolders.Standard | PickerFolders.Special;
                    model.Settings.RootFolderId = "ACCOUNTS FOLDER"; //return a tree of all the Account subfolders by default 
                    model.Settings.Title = "Pick Account";
                    break;

                case "TorveNor.ServiceLayer.Services.Accounts.Group":
                    model.Settings.ShowFolders = PickerFolders.Standard | PickerFolders.Special;
                    model.Settings.RootFolderId = "GROUPS FOLDER"; //return a tree of all the Group subfolders by default 
                    model.Settings.Title = "Pick Group";
                    break;
                case "TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementRegistration":
                    // Element registrations also show Parallel and Root folders, and they keep
                    // whatever RootFolderId came from the client.
                    model.Settings.ShowFolders = PickerFolders.Standard | PickerFolders.Special | PickerFolders.Parallel | PickerFolders.Root;
                    model.Settings.Title = "Pick Element Registration";
                    break;
            }

            // The type list from data is always replaced with a single entry for the requested
            // type.
            model.EntityTypeInfos = new EntityTypeInfo[]
            {
                new EntityTypeInfo(){
                    EntityTypeName = dialogEntityTypeName
                }
            };
            ViewBag.ShowFolderButtonPanel = showFolderButtonPanel;
            ViewBag.ManageHiddens = manageHiddens;
            return EntityPickerControlView(contextId, model, currentfolderid, data, currentEntityName, currentEntityId);
        }


        /// <summary>
        /// Render the generic picker panel 
        /// </summary>
        /// <param name="contextId"></param>
        /// <param name="model"></param>
        /// <param name="currentfolderid"></param>
        /// <param name="data"></param>
        /// <param name="currentEntityName"></param>
        /// <param name="currentEntityId"></param>
        /// <returns></returns>
        public ActionResult EntityPickerControlView(string contextId, SelectElementRegistrationTreeModel model, string currentfolderid, string data, string currentEntityName, string currentEntityId)
        {
            // Only the context id is URL-decoded. The other values are passed to the view as
            // received.
            ViewBag.EditingContextId = HttpUtility.UrlDecode(contextId);
            ViewBag.CurrentFolderId = currentfolderid;
            ViewBag.SelectedEntityName = currentEntityName;
            ViewBag.SelectedEntityId = currentEntityId;
            return PartialView("~/Views/Action/PropertyGrid/EntityPickerControl.cshtml", model);
        }

        /// <summary>
        /// Gets the list of search result elements / data for the entity picker component
        /// </summary>
        /// <returns></returns>
        public ActionResult GetSearchElementResult(string model, string searchString)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            SelectElementRegistrationTreeModel treeModel = serializer.Deserialize(model, typeof(SelectElementRegistrationTreeModel)) as SelectElementRegistrationTreeModel;
            // A missing model, or a null answer from the search, yields a null result and
            // therefore no content.
            if (treeModel == null)
            {
                return null;
            }
            
            //query for entities
            FolderServiceClient folderServiceClient = new FolderServiceClient();
            // The search runs under the model's entity types, root folder and filters. A null
            // search string is sent as empty.
            EntityHeaderData[] entityHeaders = folderServiceClient.SearchEntitiesWithFilters(ContextHolder.GetCurrentUserContext(), treeModel.EntityTypeInfos, treeModel.Settings.RootFolderId, searchString ?? string.Empty, treeModel.Filters);
            if (entityHeaders == null)
            {
                return null;
            }

            //check element headers for element registrations
            List<EntityHeaderData> indivOrFolderElements = ElementRegistrationHelper.CheckEntityHeaders(entityHeaders);

            //sort by name
            EntityHeaderData[] indivOrElementsOrdered = indivOrFolderElements.OrderBy(r => r.EntityName).ToArray();
            EntityHeaderData[] filteredElements = indivOrElementsOrdered.OrderBy(i => i.EntityName).ToArray();

            if (filteredElements.Length > 0)
            {
                //add search result items to the picker table
                string searchResultRows = string.Empty;
                foreach (EntityHeaderData entityHeader in filteredElements)
                {
                    // Each result becomes a list item that can be picked. The entity id is carried
                    // in data-folder-id, and both the id and the name are HTML-encoded.
                    searchResultRows += $"<li data-folder-id='{HttpUtility.HtmlEncode(entityHeader.Id)}' can-be-picked='true'>{HttpUtility.HtmlEncode(entityHeader.EntityName)}</li>";
                }

                // The items are returned as a raw HTML fragment for the client to insert. An empty
                // result gives null instead.
                return Content(searchResultRows);
            }
            return null;
        }

        /// <summary>
        /// Submits the value of an element registration picker
        /// </summary>
        /// <param name="editingContextId">Editing Context Id</param>
        /// <param name="path">Path</param>
        /// <param name="elementId">the selected element id</param>
        /// <param name="SessionId">optional session id to act under</param>
        public ActionResult SubmitElementRegistrationPickerEditorValue(string editingContextId, string path, string elementId, string SessionId)
        {
            string[] pathSplit = path.Split(',');
            DataPair value = new DataPair();
            value.Name = "value";
            value.OutputValue = elementId;
            AbstractUserContext currentUserContext = ContextHolder.GetCurrentUserContext();
            // A non-empty SessionId replaces the current user's context, so both the recent-pick
            // entry and the value write below run under that session.
            if (!string.IsNullOrEmpty(SessionId))
            {
                currentUserContext = new SessionUserContext()
                {
                    SessionValue = SessionId
                };
            }
            // A pick is recorded as recent only when an element id is present. An empty id is
            // still written as the value below.
            if (!string.IsNullOrEmpty(elementId))
            {
                RecentPickedEntityServiceClient recentPickedEntityServiceClient = new RecentPickedEntityServiceClient();
                recentPickedEntityServiceClient.AddMyRecentPickedEntity(currentUserContext, elementId);
            }
            ServiceHolder.ContextProviderService.SetValue(currentUserContext, editingContextId, pathSplit, value);
            return new EmptyResult();
        }

        /// <summary>
        /// Render the Folder directory tree content of a subfolder 
        /// </summary>
        /// <param name="folderId"></param>
        /// <returns></returns>
        public ActionResult GetSubFolderPickerContent(string editorId, string folderId, string data, string currentfolderid, string currentfoldervisibility)
        {
            // These ViewBag values let the folder tree view continue the same picker's state when
            // it expands a subfolder.
            ViewBag.EditingContextId = editorId;
            ViewBag.CurrentFolderId = currentfolderid;
            ViewBag.CurrentFolderVisibility = currentfoldervisibility;

            JavaScriptSerializer serializer = new JavaScriptSerializer();
            SelectElementRegistrationTreeModel model = serializer.Deserialize(data, typeof(SelectElementRegistrationTreeModel)) as SelectElementRegistrationTreeModel;
            ViewBag.FolderId = folderId;
            return PartialView("~/Views/Action/PropertyGrid/FolderTreeView.cshtml", model);
        }

        /// <summary>
        /// Re-renders the root folder tree as part of an entity picker
        /// </summary>
        /// <param name="CurrentFolderId"></param>
        /// <param name="model"></param>
        /// <param name="selectedEntityId"></param>
        /// <param name="selectedEntityName"></param>
        public ActionResult RefreshEntityPickerRootFolderTreeView(string CurrentFolderId, string model, string selectedEntityId, string selectedEntityName)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            SelectElementRegistrationTreeModel deserializedModel = serializer.Deserialize(model, typeof(SelectElementRegistrationTreeModel)) as SelectElementRegistrationTreeModel;
            return LoadRootFolderTree(CurrentFolderId, deserializedModel, selectedEntityId, selectedEntityName);
        }


        /// <summary>
        /// Update the folder visibility and refresh the tree
        /// </summary>
        public ActionResult UpdateFolderVisibilityAndRefreshTree(string CurrentFolderId, string model, string selectedEntityId, string selectedEntityName, string selectedItem)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            SelectElementRegistrationTreeModel deserializedModel = serializer.Deserialize(model, typeof(SelectElementRegistrationTreeModel)) as SelectElementRegistrationTreeModel;
            // selectedItem must name a PickerFolderVisibility value. The changed setting is used
            // only for this rebuild and is not saved here.
            deserializedModel.Settings.FolderVisibility = EnumUtility.GetValue<PickerFolderVisibility>(selectedItem);
            return LoadRootFolderTree(CurrentFolderId, deserializedModel, selectedEntityId, selectedEntityName);
        }

        /// <summary>
        /// Refreshes a set of favorite folders (as a comma-separated string), to be appended to the model in the client side
        /// </summary>
        /// <param name="model"></param>
        public ActionResult GetUpdatedFavoriteFolders(string model)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            SelectElementRegistrationTreeModel deserializedModel = serializer.Deserialize(model, typeof(SelectElementRegistrationTreeModel)) as SelectElementRegistrationTreeModel;

            // Returns null when data does not deserialize, rather than an empty list.
            if (deserializedModel == null)
            {
                return null;
            }

            // Favorites are reduced to their ReferenceId values and joined with commas, so ids "a"
            // and "b" are returned as the JSON string "a,b".
            IEnumerable<string> favoriteIds = ElementRegistrationHelper.GetFavoritesData(deserializedModel.EntityTypeInfos, deserializedModel.Filters).Select(e => e.ReferenceId);
            return Json(String.Join(",", favoriteIds));
        }

    }
}
