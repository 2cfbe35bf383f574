/*
 * Controller actions behind the property-grid value editors: adding or editing list items in a
 * sub-grid, checklist values, single and multiple file uploads, contact editors filled from
 * TempData, and editing a selected dynamic grid row. Most actions branch on whether the context id
 * starts with "DynamicContextID_"; such ids go to the in-process DynamicObjectContextProvider
 * registry, and all others go to ServiceHolder.ContextProviderService with the current user
 * context. Sub-grid editors create a context, register an editor on it, take a snapshot node and
 * render PropertyGridView with a ContextProviderNodeModel. Multi-file picking keeps FileData in
 * session through FileHolder and passes '#'-joined ids between requests. OpenEditorWithValues
 * reads what a Save...InTempData action stored in TempData during an earlier request.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Decisions.Silverlight.UI.Forms;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Models;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using ZalvoVia.Security;
using TorveNor.Data;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.Design.Form;
using TorveNor.Data.DataTypes;
using Welnotec.Components;
using TorveNor.ServiceLayer.Services.Organization;

#endregion

namespace ZalvoVia.Mvc.Host.Controllers
{
    public partial class ActionController : DecisionsController
    {
        #region Grid Editor Form

        /// <summary>
        /// Adds a new item at the comma-separated path, for example "Items,Contacts" becomes
        /// ["Items","Contacts"], and opens a nested grid for it. The view also receives listBoxId
        /// and the callback for the advanced dialog.
        /// </summary>
        public ActionResult AddValueAndOpenEditor(string editorId, string pathString, string itemType,
            string listBoxId, string callbackOfAdvancedDialog)
        {
            var path = pathString.Split(',');
            ContextProviderNode node;
            string contextId;

            // A position of 0 means the id starts with the prefix, so the dynamic registry handles
            // it. Any other id, including one that only contains the prefix further along, goes to
            // the service.
            if (editorId.IndexOf("DynamicContextID_", StringComparison.InvariantCulture) == 0)
            {
                // The dynamic provider is converted to nodes with an empty path, so the node tree
                // starts at the new item's root.
                var dynamicProperties = AddValueAndCreateContext(editorId, path, itemType);
                node = Models.Helpers.GetDynamicObjectNodes(dynamicProperties as ReflectionContextProvider, new string[] { });
                contextId = dynamicProperties.ContextID;
            }
            else
            {
                // The service creates the context first, and RegisterEditor then returns the id
                // the editor is known by. The snapshot and the model both use that returned id,
                // not newEditingContextID.
                var newEditingContextID =
                    ServiceHolder.ContextProviderService.AddValueAndCreateContext(ContextHolder.GetCurrentUserContext(),
						editorId, path, itemType);
                contextId = ServiceHolder.ContextProviderService.RegisterEditor(ContextHolder.GetCurrentUserContext(),
					newEditingContextID);
                node = ServiceHolder.ContextProviderService.GetSnapshot(ContextHolder.GetCurrentUserContext(),
                    contextId);
            }

            var cPRN = new ContextProviderNodeModel()
            {
                EditingContextID = contextId,
                ContextProviderNode = node
            };

            ViewBag.listBoxId = listBoxId;
            ViewBag.IsMobileRequest = isMobileRequest;

            ViewData["CallbackOfAdvancedDialog"] = callbackOfAdvancedDialog;

            // An empty response tells the client that the new item has no properties to edit, so
            // no grid is rendered.
            if (cPRN.ContextProviderNode.Children.Length > 0)
                return PartialView("~/Views/Action/PropertyGrid/PropertyGridView.cshtml", cPRN);
            else
                return Content(string.Empty);

        }

        /// <summary>
        /// Asks the provider registered under editingContext to add an item of itemType at the path
        /// and return a context for it. A null result is passed back unchanged.
        /// </summary>
        public IContextProvider AddValueAndCreateContext(string editingContext, string[] path, string itemType)
        {
            IContextProvider provider =
                DynamicObjectContextProvider.GetRegisteredProvider(editingContext).AddValueAndCreateContext(path, itemType);

            if (provider == null)
            {
                return null;
            }

            // A provider without an id, or whose id is not yet registered, is registered here.
            // Later requests that send its ContextID then resolve to this same provider.
            if (string.IsNullOrEmpty(provider.ContextID) || 
				!DynamicObjectContextProvider.IsRegistered(provider.ContextID))
			{
				DynamicObjectContextProvider.RegisterProviderContext(provider);
			}

            return provider;
        }

        /// <summary>
        /// Same lookup-then-register pattern as AddValueAndCreateContext, but it opens a context on
        /// an existing property instead of adding an item.
        /// </summary>
        public IContextProvider CreateContextForProperty(string editingContext, string[] path)
        {
            IContextProvider provider =
                DynamicObjectContextProvider.GetRegisteredProvider(editingContext).CreateContextForProperty(path);

            if (provider == null)
            {
                return null;
            }
            
            if (string.IsNullOrEmpty(provider.ContextID) ||
				!DynamicObjectContextProvider.IsRegistered(provider.ContextID))
			{
				DynamicObjectContextProvider.RegisterProviderContext(provider);
			}

            return provider;
        }

        /// <summary>
        /// Index-aware variant used by EditValueAndOpenEditor to reach one element of a list
        /// property.
        /// </summary>
        public IContextProvider CreateContextForPropertyWithIndex(string editingContext, string[] path, int index)
        {
            IContextProvider provider =
                DynamicObjectContextProvider.GetRegisteredProvider(editingContext).CreateContextForProperty(path, index);

            if (provider == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(provider.ContextID) ||
				!DynamicObjectContextProvider.IsRegistered(provider.ContextID))
			{
				DynamicObjectContextProvider.RegisterProviderContext(provider);
			}

            return provider;
        }
        #endregion

        #region Checklist Editor

        /// <summary>
        /// Writes the checked items as the property's value through the service context only;
        /// dynamic context ids are not routed here.
        /// </summary>
        public ActionResult SubmitCheckListEditorValue(string editingContext, string[] path, string[] selectedElements)
        {
            // A null selection, which is what arrives when nothing is checked, is stored as an
            // empty array rather than null.
            var data = new DataPair {Name = "value", OutputValue = selectedElements ?? new string[] {}};
            ServiceHolder.ContextProviderService.SetValue(ContextHolder.GetCurrentUserContext(),
				editingContext, path, data);

            return Content(string.Empty);
        }

        #endregion

        #region File Editor

        /// <summary>
        /// Receives one uploaded file. Its name comes from the "qqfile" request value and its
        /// content from the raw request body. The result is written to the property at path.
        /// </summary>
        public void UploadFileValue(string editingContextId, string path)
        {
            if (Request["qqfile"] == null || Request.InputStream == null)
                throw new Exception("No file to upload");

            // This path uses "|~|" as its separator, unlike the comma used elsewhere, and empty
            // segments are dropped. For example, "Files|~||~|Doc" gives ["Files","Doc"].
            String[] pathSplit = path.Split(new String[]{"|~|"}, StringSplitOptions.RemoveEmptyEntries);
            

            // The buffer is sized to the whole body up front.
            var byteArray = new byte[Request.InputStream.Length];
            int offset = 0, read;
            // Read may return fewer bytes than requested, so the loop continues until the buffer
            // is full or Read returns 0. A 10000-byte body might arrive as 4096, 4096 and 1808
            // bytes, with offset reaching 10000.
            while (offset < byteArray.Length &&
                   (read = Request.InputStream.Read(byteArray, offset, byteArray.Length - offset)) > 0)
                offset += read;
            var file = new FileData(Request["qqfile"], byteArray);
            if (editingContextId.IndexOf("DynamicContextID_", StringComparison.InvariantCulture) == 0)
            {
                Models.PropertyGrid.DynamicObjectContextProvider.SetValue(editingContextId, pathSplit, file);
            }
            else
            {
                var data = new DataPair {Name = "value", OutputValue = file};
                ServiceHolder.ContextProviderService.SetValue(ContextHolder.GetCurrentUserContext(),
					editingContextId,
                    pathSplit,
                    data);
            }
            Request["qqfile"].Remove(0);
        }

        /// <summary>
        /// Stores a FileData that has the given name and no content, through the same
        /// dynamic/service branching as the upload.
        /// </summary>
        public void ResetFileDataValue(string editingContextId, string[] path, string fileName)
        {
            var file = new FileData(fileName, null);
            if (editingContextId.IndexOf("DynamicContextID_", StringComparison.InvariantCulture) == 0)
            {
                Models.PropertyGrid.DynamicObjectContextProvider.SetValue(editingContextId, path, file);
            }
            else
            {
                var data = new DataPair {Name = "value", OutputValue = file};
                ServiceHolder.ContextProviderService.SetValue(ContextHolder.GetCurrentUserContext(),
					editingContextId, path, data);
            }
        }

        #endregion

        #region MultiFilePicker Editor
        /// <summary>
        /// Adds one uploaded file to a multi-file property. It reads the body like UploadFileValue,
        /// stores the file in session, rebuilds the full list from the ids already picked plus the
        /// new file, and sets the whole list at once.
        /// </summary>
        public ActionResult PickMultiFileValue(string editingContextId, string path, string files)
        {
            if (Request["qqfile"] == null || Request.InputStream == null)
                throw new Exception("No file to upload");

            // Comma-separated path with empty segments removed.
            String[] pathSplit = path.Split(new String[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            var byteArray = new byte[Request.InputStream.Length];
            int offset = 0, read;
            while (offset < byteArray.Length &&
                   (read = Request.InputStream.Read(byteArray, offset, byteArray.Length - offset)) > 0)
                offset += read;
            var currentFile = new FileData(Request["qqfile"], byteArray);

            // The returned session id goes back to the client, which adds it to the '#'-joined
            // list it sends as files on the next call.
            string newEntityId = FileHolder.StorInSession(currentFile, "");
            List<string> entityIds = new List<string>();
            // For example, files "a#b" gives ids [a,b], so the list becomes [file a, file b, new
            // file]. An empty or null files value gives just [new file].
            if (!string.IsNullOrEmpty(files))
            {
                
                entityIds.AddRange(files.Split('#'));
            }

            List<object> currentList = new List<object>();
            currentList.AddRange((from s in entityIds select (FileData)FileHolder.GetFromSession(s)));
            
            currentList.Add(currentFile);

            // The dynamic registry receives the List<object> itself. The service receives an array
            // built from it.
            if (editingContextId.IndexOf("DynamicContextID_", StringComparison.InvariantCulture) == 0)
            {
                Models.PropertyGrid.DynamicObjectContextProvider.SetValue(editingContextId, pathSplit, currentList);
            }
            else
            {
                var data = new DataPair { Name = "value", OutputValue = currentList.ToArray() };
                ServiceHolder.ContextProviderService.SetValue(ContextHolder.GetCurrentUserContext(),
					editingContextId, pathSplit, data);
            }
            Request["qqfile"].Remove(0);
            // The JSON body is only the new file's session id.
            return Json(newEntityId);
        }

        /// <summary>
        /// Turns a JSON array of FileData into session entries for the multi-file picker. It
        /// returns "FileIds", the ids joined with '#' (for example "id1#id2" for two files), and
        /// "ListItems", one &lt;li&gt; per file.
        /// </summary>
        public ActionResult LoadFiles(string filesDatas)
        {
            List<FileData> fdList = new List<FileData>();
            // Empty or null input skips deserialization, so the result has FileIds "" and an empty
            // ListItems array.
            if (!string.IsNullOrEmpty(filesDatas))
            {
                System.Web.Script.Serialization.JavaScriptSerializer jss = new System.Web.Script.Serialization.JavaScriptSerializer();
                fdList = jss.Deserialize<List<FileData>>(filesDatas);
            }
            Dictionary<string, object> retDic = new Dictionary<string, object>();
            List<String> listItems = new List<string>();
            string fileIds = string.Empty;
            foreach (FileData fd in fdList)
            {
                string fileid = FileHolder.StorInSession(fd, "");
                if (string.IsNullOrEmpty(fileIds))
                    fileIds = fileid;
                else
                {
                    fileIds = fileIds + "#" + fileid;
                }
                // The id is attribute-encoded and the file name HTML-encoded before being joined
                // into the list-item markup.
                listItems.Add("<li id='" + System.Web.HttpUtility.HtmlAttributeEncode(fileid) + "'>" +
                              System.Web.HttpUtility.HtmlEncode(fd.FileName) + "</li>");
            }
            retDic.Add("FileIds", fileIds);
            retDic.Add("ListItems", listItems.ToArray<string>());
            return Json(retDic);
        }


        /// <summary>
        /// Replaces the multi-file value with exactly the files whose session ids are given. An
        /// empty entityIds value sets an empty list.
        /// </summary>
        public void SubmitMultiFilePickerEditorValue(string editingContextId, string path, string entityIds)
        {
            string[] pathSplit = path.Split(',');
            List<string> selectedElements = new List<string>();
            if (!string.IsNullOrEmpty(entityIds))
                selectedElements.AddRange(entityIds.Split('#'));

            List<object> list = new List<object>();
            // Each id is resolved from session and cast to FileData, keeping the order of the ids
            // in entityIds.
            list.AddRange((from s in selectedElements select (FileData)FileHolder.GetFromSession(s)));
            if (editingContextId.IndexOf("DynamicContextID_", StringComparison.InvariantCulture) == 0)
            {
                Models.PropertyGrid.DynamicObjectContextProvider.SetValue(editingContextId, pathSplit, list);
            }
            else
            {
                var data = new DataPair { Name = "value", OutputValue = list.ToArray() };
                ServiceHolder.ContextProviderService.SetValue(ContextHolder.GetCurrentUserContext(),
					editingContextId,
                    pathSplit,
                    data);
            }

        }
        #endregion

        #region Edit Advanced Property Editor

        /// <summary>
        /// Registers a new editor on the existing contextId and renders its snapshot. No item is
        /// added.
        /// </summary>
        public ActionResult AddValueAndOpenEditor2(string editorId, string pathString, string itemType, string contextId)
        {
            var path = pathString.Split(',');
            var newEditingContextID =
                ServiceHolder.ContextProviderService.RegisterEditor(ContextHolder.GetCurrentUserContext(), contextId);

            var node = ServiceHolder.ContextProviderService.GetSnapshot(ContextHolder.GetCurrentUserContext(),
                newEditingContextID);

            var cPRN = new ContextProviderNodeModel
            {
                EditingContextID = newEditingContextID,
                ContextProviderNode = node
            };

            ViewBag.IsMobileRequest = isMobileRequest;
            return PartialView("~/Views/Action/PropertyGrid/PropertyGridView.cshtml", cPRN);
        }

        /// <summary>
        ///     Edit a Property and Open the Editor
        /// </summary>
        /// <param name="editorId">The ID which will be used to register the ContextProvider</param>
        /// <param name="pathString">The Path to the Property</param>
        /// <param name="itemIndex">The index of the Item in this property, when it's a list</param>
        /// <returns></returns>
        public ActionResult EditValueAndOpenEditor(string editorId, string pathString, int itemIndex, string callbackOfAdvancedDialog)
        {
            // Opens the element at itemIndex of the list property at the comma-separated path,
            // using the same two branches as AddValueAndOpenEditor.
            var path = pathString.Split(',');
            ContextProviderNode node;
            string contextId;
            
            if (editorId.IndexOf("DynamicContextID_", StringComparison.InvariantCulture) == 0)
            {
                var dynamic = CreateContextForPropertyWithIndex(editorId, path, itemIndex);
                node = Models.Helpers.GetDynamicObjectNodes(dynamic as ReflectionContextProvider, new string[] { });
                contextId = dynamic.ContextID;
            }
            else
            {
                var newEditingContextID =
                    ServiceHolder.ContextProviderService.CreateContextForPropertyWithIndex(
                        ContextHolder.GetCurrentUserContext(),
						editorId, path, itemIndex);
                contextId = ServiceHolder.ContextProviderService.RegisterEditor(ContextHolder.GetCurrentUserContext(),
					newEditingContextID);
                node = ServiceHolder.ContextProviderService.GetSnapshot(
                    ContextHolder.GetCurrentUserContext(), contextId);
            }

            var cPRN = new ContextProviderNodeModel
            {
                EditingContextID = contextId,
                ContextProviderNode = node
            };

            ViewData["CallbackOfAdvancedDialog"] = callbackOfAdvancedDialog;

            ViewBag.IsMobileRequest = isMobileRequest;
            // Unlike AddValueAndOpenEditor, this always renders the grid, even when the node has
            // no children.
            return PartialView("~/Views/Action/PropertyGrid/PropertyGridView.cshtml", cPRN);
        }

        #endregion

        #region Edit Organization Property Editor

        /// <summary>
        /// TempData keeps the value until it is read, so a following OpenEditorWithValues request
        /// with typeOfContact "Address" can pick it up.
        /// </summary>
        public void SaveAddressInTempData(Address address)
        {
            TempData["AddressForOpenEditorWithValues"] = address;
        }

        public void SavePhoneInTempData(Phone phone)
        {
            TempData["PhoneForOpenEditorWithValues"] = phone;
        }

        public void SaveEmailAddressInTempData(EmailAddress emailAddress)
        {
            TempData["EmailForOpenEditorWithValues"] = emailAddress;
        }

        public void SaveImAddressInTempData(InstantMessengerAddress imAddress)
        {
            TempData["ImForOpenEditorWithValues"] = imAddress;
        }

        public void SaveOtherContactInTempData(OtherContact otherContact)
        {
            TempData["OtherContactForOpenEditorWithValues"] = otherContact;
        }

        /// <summary>
        /// Builds an edit form for a contact value stored earlier by one of the Save...InTempData
        /// actions, then renders it like the other sub-grid editors.
        /// </summary>
        public ActionResult OpenEditorWithValues(string typeOfContact, string callbackOfAdvancedDialog)
        {
            var input = new object();

            // The typeOfContact string selects the TempData key; for example, "Phone" reads
            // "PhoneForOpenEditorWithValues". An unknown type leaves input as a plain object. A
            // missing entry, or one of a different type, becomes null through the as cast.
            switch (typeOfContact)
            {
                case "Address":
                    input = TempData["AddressForOpenEditorWithValues"] as Address;
                    break;
                case "Phone":
                    input = TempData["PhoneForOpenEditorWithValues"] as Phone;
                    break;
                case "Email":
                    input = TempData["EmailForOpenEditorWithValues"] as EmailAddress;
                    break;
                case "IM":
                    input = TempData["ImForOpenEditorWithValues"] as InstantMessengerAddress;
                    break;
                case "OtherContact":
                    input = TempData["OtherContactForOpenEditorWithValues"] as OtherContact;
                    break;
            }

            var formEditorService = new FormEditServiceClient();

            var authContext = ZalvoVia.Security.ContextHolder.GetCurrentUserContext();
            // The form edit service creates an editing context from the value, passed as the
            // "Input" DataPair. That id is then registered and snapshotted with the same auth
            // context.
            var editingUniqueId = formEditorService.GetEditObjectContext(authContext,
                new DataPair { Name = "Input", OutputValue = input });

            var newEditingContextId = ServiceHolder.ContextProviderService.RegisterEditor(authContext, editingUniqueId);
            var node = ServiceHolder.ContextProviderService.GetSnapshot(authContext, newEditingContextId);

            var cPRN = new ContextProviderNodeModel
            {
                EditingContextID = newEditingContextId,
                ContextProviderNode = node
            };

            ViewData["CallbackOfAdvancedDialog"] = callbackOfAdvancedDialog;

            ViewBag.IsMobileRequest = isMobileRequest;
            return PartialView("~/Views/Action/PropertyGrid/PropertyGridView.cshtml", cPRN);
        }
        #endregion

        #region Edit Selectred row of Dynamic DataGrid Editor

        /// <summary>
        /// Opens a row editor for one selected row of a dynamic data grid on a running form.
        /// </summary>
        public ActionResult EditSelectedRowDataGrid(DynamicGridEditorModel dynamicGridEditorModel)
        {
            if (dynamicGridEditorModel.SelectedRowIndexs != null)
            {
                // only support single row select
                int selectedRowIndex = dynamicGridEditorModel.SelectedRowIndexs[0];
                // The running form surface is cached per flow tracking id and form id under the
                // "BaseFormRunSurface" key. Without it, the action falls through and returns null.
                if (UserDataCache.ContainsKey(dynamicGridEditorModel.FlowTrackingId, dynamicGridEditorModel.FormId, "BaseFormRunSurface"))
                {
                    var formObject = UserDataCache.GetValue<BaseFormRunSurface>(dynamicGridEditorModel.FlowTrackingId,
                        dynamicGridEditorModel.FormId,
                        "BaseFormRunSurface");
					SilverFormComponentBase cmp = null;
					if (!string.IsNullOrEmpty(dynamicGridEditorModel.ComponentId))
					{
						// Components are matched by the string form of their ComponentId against
						// the id sent by the client.
						cmp = formObject.FormObject.Root.GetChildren<SilverFormComponentBase>().FirstOrDefault(i => i.ComponentId.ToString() == dynamicGridEditorModel.ComponentId);
						SilverDynamicDataGrid dynamicDataGrid = cmp as SilverDynamicDataGrid;
						var gridDataSource = dynamicDataGrid.TypedContent.gridDataSource;
						// The selected index is used directly as the position in the grid's data
						// source.
						return ShowRowEditor(gridDataSource[selectedRowIndex], dynamicGridEditorModel, true);
					}
                }
            }
            // Null is returned when there is no selection, the form is not cached, or no component
            // id is given.
            return null;
        }

        #endregion
    }
}
