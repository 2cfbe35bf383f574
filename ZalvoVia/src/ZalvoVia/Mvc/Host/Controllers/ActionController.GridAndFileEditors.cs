/*
 * Backs the data grid row editor, the approval and property-node editors, and the file actions. A
 * grid row object is wrapped in a provider filtered to the selected columns, registered under a
 * dynamic context id, and rendered with the shared _EditRow view. Inline adds go straight to
 * PageController and return JSON instead. File actions decode uploads through
 * ActionUploadFileHelper and pass them to CommonActionService, and downloads are assembled chunk
 * by chunk from a file reference. The small editors for text arrays, group lists, shortcuts and
 * file content write their values through SetValue or ContextProviderService.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using TorveNor.Design;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Form;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Actions.Common;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.ServiceLayer.Services.Folder;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using ZalvoVia.Mvc.Host.Models;
using ZalvoVia.Security;
using TorveNor;
using Newtonsoft.Json;
using TorveNor.Utilities;
using System.Web.Script.Serialization;
using ZalvoVia.Mvc.Host.Utilities;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Data.DataTypes;
using System.Web.UI.WebControls;
using TorveNor.ServiceLayer.Services.Approvals;
using TorveNor.ServiceLayer.Services.Document;
using TorveNor.ServiceLayer.Services.Portal;

namespace ZalvoVia.Mvc.Host.Controllers
{
	public partial class ActionController : DecisionsController
	{
        public ActionResult EditDataGridWithValues(DynamicGridEditorModel dynamicGridEditorModel)
        {
            object objToRender = new object();
            // The registered object must be an array, because it is cast to dynamic[] below.
            var registeredObject = DynamicObjectContextProvider.GetRegisteredObject(dynamicGridEditorModel.ContextIDForFormData);
            var rowId = dynamicGridEditorModel.CurrentRowId;
            if (registeredObject != null) // Not Null
            {
                var objArr = (dynamic[])registeredObject;
                // CurrentRowId is one-based and counts only non-null entries. A row id larger than
                // the array length skips the lookup, and a plain new object is rendered instead.
                if (objArr.Length >= Convert.ToInt32(rowId))
                {
                    // Converts the id to a zero-based index, leaving "0" as it is. For the array
                    // [A, null, B] and row id "2", the index becomes "1"; the counter reaches 1 at
                    // position 2, so B is edited.
                    rowId = Convert.ToInt32(rowId) > 0 ? (Convert.ToInt32(rowId) - 1).ToString() : rowId;
                    int counterIndex = -1;
                    for (int objIndex = 0; objIndex < objArr.Length; objIndex++)
                    {
                        if ((objArr[objIndex] != null))
                        {
                            counterIndex = counterIndex + 1;
                            if ((counterIndex.ToString() == rowId))
                            {
                                counterIndex = objIndex;
                                break;
                            }
                        }
                    }
                    if ((counterIndex > -1))
                    {
                        objToRender = objArr[counterIndex];
                    }
                }
            }
            return ShowRowEditor(objToRender, dynamicGridEditorModel, true);
        }

        private FilteredContextProvider GetContextProviderForReportRow(object obj, string[] selectedColumns)
        {
            // DynamicObject rows are exposed through the design-time DynamicObjectContextProvider,
            // named in full; any other object is exposed through reflection.
            IContextProvider baseContextProvider = (obj is DynamicObject)
                                                    ? new TorveNor.Design.Properties.DynamicObjectContextProvider((DynamicObject) obj)
                                                    : new ReflectionContextProvider(obj);
            FilteredContextProvider contextProvider = new FilteredContextProvider(
                (contextProviderObj, path) => selectedColumns.Contains(path[0]), baseContextProvider, true);
            return contextProvider;
        }

        public ActionResult ShowRowEditor(object obj, DynamicGridEditorModel dynamicGridEditorModel,  bool isEdit = false)
        {
            var contextProvider = GetContextProviderForReportRow(obj, dynamicGridEditorModel.SelectedColumns);
            // Registering the provider gives the "DynamicContextID_" id that later SetValue and
            // GetPropertyNode calls use to reach this row.
            var contextId = DynamicObjectContextProvider.RegisterProviderContext(contextProvider);
            // The snapshot starts at the root path, which is an empty array.
            var contextNode = Models.Helpers.GetContextProviderNode(contextProvider, new string[0]);
            var providerModel = new ContextProviderNodeModel
                                    {
                                        ContextProviderNode = contextNode,
                                        EditingContextID = contextId,
                                        EditorType = PropertyEditorType.None
                                    };

            var rowModel = new DynamicGridRowEditorModel()
            {
                ContextProviderNode = providerModel,
                GridEditorModel = dynamicGridEditorModel,
                IsEdit = isEdit
            };
            ViewBag.IsDynamicObject = true; ;
            ViewBag.IContextProvider = contextProvider;
            ViewBag.IsDataGridRowEditor = "1";
            ViewBag.IsMobileRequest = isMobileRequest;

            return PartialView("~/Areas/HtmlPage/Views/Page/_EditRow.cshtml", rowModel);
        }

        public ActionResult AddDataGridWithValues(DynamicGridEditorModel dynamicGridEditorModel)
        {
            // Native types are created only when DataPair lists them as known types; otherwise the
            // new row object stays null. Types defined in the designer become a DynamicObject of
            // that type.
            var decisionsType = dynamicGridEditorModel.GetDecisionsType();
            object newObjectToEdit = null;
            if (!dynamicGridEditorModel.IsDecisionsDefinedType)
            {
                Type type = TypeUtilities.FindTypeByFullName(((DecisionsNativeType) decisionsType).FullName, true);
                if (DataPair.GetKnownTypes().Contains(type))
                    newObjectToEdit = Activator.CreateInstance(type);
            }
            else
            {
                newObjectToEdit = new DynamicObject(){Type = (DecisionsDefinedType) decisionsType};
            }

            // An inline grid adds the blank row directly through PageController and returns the
            // result as JSON, without showing the row editor.
            if (dynamicGridEditorModel.IsInlineEdit)
            {
                
                var result = new PageController().UpdateDynamicDataGridData(
                    dynamicGridEditorModel.ComponentId, dynamicGridEditorModel.FormId, dynamicGridEditorModel.FlowTrackingId, newObjectToEdit, null, false);

                var jsonResult = new DecisionsJsonResult()
                {
                    Data = result
                };
                return jsonResult;
            }
            else
            {
                // New rows open the editor with isEdit left false.
                return ShowRowEditor(newObjectToEdit, dynamicGridEditorModel);
            }
            
        }


        public ActionResult GetApprovalAdvancedPopupView(string contextId, string approvalControlLevel, string callbackOfAdvancedDialog)
        {
            this.ViewData["contextId"] = contextId;
            this.ViewData["approvalControlLevel"] = approvalControlLevel;

            var registeredObject = DynamicObjectContextProvider.GetRegisteredObject(contextId.ToString());
            // The registered object must be an ApprovalChain, and approvalControlLevel must be an
            // integer index into its Levels.
            ApprovalData approvalData = (registeredObject as ApprovalChain).Levels[int.Parse(approvalControlLevel)];

            AbstractUserContext userContext = ContextHolder.GetCurrentUserContext();
            FormEditServiceClient formEditServiceClient = new FormEditServiceClient();
            // The level's data is wrapped as a DataPair named "Input" to get an editing context.
            // That context is then registered as an editor, and its snapshot fills the property
            // grid.
            string editingContextId = formEditServiceClient.GetEditObjectContext(userContext, new DataPair()
            {
                Name = "Input",
                OutputValue = approvalData
            });

            string contextProviderId = ServiceHolder.ContextProviderService.RegisterEditor(userContext, editingContextId);
            var contextNode = new ReflectionContextProvider(approvalData);

            var contextProviderNode = ServiceHolder.ContextProviderService.GetSnapshot(userContext, contextProviderId);

            ContextProviderNodeModel providerModel = new ContextProviderNodeModel();
            providerModel.ContextProviderNode = contextProviderNode;
            providerModel.EditingContextID = contextProviderId;

            this.ViewData["CallbackOfAdvancedDialog"] = callbackOfAdvancedDialog;
            ViewBag.IsMobileRequest = isMobileRequest;
            return PartialView("~/Views/Action/PropertyGrid/PropertyGridView.cshtml", providerModel);
        }

        public ActionResult GetPropertyNode(string editorId, string pathString)
        {
            string[] path = pathString.Split(',');
            ContextProviderNode node;
            // Uses the same id-prefix rule as TimeSpanValue to choose between the dynamic provider
            // and the context provider service.
            if (editorId.IndexOf("DynamicContextID_", StringComparison.InvariantCulture) == 0)
            {
                node = DynamicObjectContextProvider.GetPartialSnapshot(editorId, path);
            }
            else
            {
                node = ServiceHolder.ContextProviderService.GetPartialSnapshot(ContextHolder.GetCurrentUserContext(), editorId, path);
            }
            // Need to convert to a model.
            ContextProviderNodeModel providerModel = new ContextProviderNodeModel();
            providerModel.EditingContextID = editorId;
            providerModel.ContextProviderNode = node;
            providerModel.Path = path;
            return PartialView("~/Views/Action/PropertyGrid/PropertyNodeView.cshtml", providerModel);
        }
        
        public ActionResult ProcessTitleDescriptionAndFileAction(string entityId, string ActionUniqueName, string title, string description, string base64EncodedFile)
        {
            // The upload is read before the checks, because its file name becomes the title when
            // no title is given.
            TorveNor.Data.DataTypes.FileData fileData = ActionUploadFileHelper.GetUploadedFile(ActionUniqueName, base64EncodedFile);

            if (String.IsNullOrEmpty(entityId))
                throw new ArgumentNullException("entityId");
            if (String.IsNullOrEmpty(ActionUniqueName))
                throw new ArgumentNullException("actionUniqueId");
            if (string.IsNullOrEmpty(title))
                title = fileData.FileName;
            if (description == null)
                description = "";

            // The description is HTML-decoded and then wrapped in a minimal HTML document with a
            // fixed Arial 12px body.
            description = HttpUtility.HtmlDecode(description);
            description = string.Format("<html><head></head><body style=\"font-family: 'Arial'; font-size: 12px\">{0}</body></html>", description);

            TitleDescriptionAndFile obj = new TitleDescriptionAndFile()
            {
                Title = title,
                Description = description,
                File = fileData
            };

            ServiceHolder.CommonActionService.ProcessTitleDescriptionAndFileAction(ContextHolder.GetCurrentUserContext(), ActionUniqueName, entityId, obj);

            return new EmptyResult();
        }

        public ActionResult ProcessMultiTitleDescriptionAndFileAction(string entityInfo, string title, string description, string base64EncodedFile)
        {
            if (String.IsNullOrEmpty(entityInfo))
                throw new ArgumentNullException("entityInfo");

            if (string.IsNullOrEmpty(description))
                description = "";

            description = HttpUtility.HtmlDecode(description);
            description = string.Format("<html><head></head><body style=\"font-family: 'Arial'; font-size: 12px\">{0}</body></html>", description);
            JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();

            // entityInfo is a JSON array of EntityAction. Its first entry's ActionUniqueName
            // identifies the upload, so an empty array throws.
            EntityAction[] entities = javaScriptSerializer.Deserialize<EntityAction[]>(entityInfo);

            TorveNor.Data.DataTypes.FileData fileData = ActionUploadFileHelper.GetUploadedFile(entities[0].ActionUniqueName, base64EncodedFile);

            if (string.IsNullOrEmpty(title))
                title = fileData.FileName;

            TitleDescriptionAndFile obj = new TitleDescriptionAndFile()
            {
                Title = title,
                Description = description,
                File = fileData
            };

            ServiceHolder.CommonActionService.ProcessMultiTitleDescriptionAndFileAction(ContextHolder.GetCurrentUserContext(), entities, obj);

            return new EmptyResult();
        }

        public ActionResult ProcessFileAction(string entityId, string actionUniqueId, string base64EncodedFile)
        {
            if (String.IsNullOrEmpty(entityId))
                throw new ArgumentNullException("entityId");
            if (String.IsNullOrEmpty(actionUniqueId))
                throw new ArgumentNullException("actionUniqueId");

            TorveNor.Data.DataTypes.FileData fileData = ActionUploadFileHelper.GetUploadedFile(actionUniqueId, base64EncodedFile);
            
            ServiceHolder.CommonActionService.ProcessFileAction(ContextHolder.GetCurrentUserContext(), actionUniqueId, entityId, fileData);

            return new EmptyResult();
        }

        public FileContentResult ProcessDownloadFileAction(string actionUniqueId, string entityId)
        {
            var fileReference = ServiceHolder.CommonActionService.ProcessDownloadFileActionForFileReference(ContextHolder.GetCurrentUserContext(), actionUniqueId, entityId);
            if (fileReference != null)
            {
                // The file is fetched in chunks of at most 50000 bytes. For a 120000-byte file,
                // the reads are 0/50000, 50000/50000 and 100000/20000, after which the remaining
                // count hits 0 and the loop stops. A zero-size file skips the loop and returns no
                // bytes.
                int downloadSize = 50000;
                int startIndex = 0;
                int remainingBytes = fileReference.Size;

                if (downloadSize > fileReference.Size)
                    downloadSize = fileReference.Size;

                List<byte> byteArr = new List<byte>();
                for(int i=startIndex;i<fileReference.Size;i+=downloadSize)
                {
                    if (remainingBytes < downloadSize)
                        downloadSize = remainingBytes;

                    FileData fileData = ServiceHolder.FileReferenceService.GetData(ContextHolder.GetCurrentUserContext(), fileReference, i, downloadSize);
                    // A null chunk adds nothing to the result.
                    if(fileData !=  null)
                        byteArr.AddRange(fileData.Contents);

                    remainingBytes -= downloadSize;
                    if (remainingBytes <= 0) break;
                }

                return File(byteArr.ToArray(), "application/binary", fileReference.FileName);
            }
            else
            {
                // When there is no file reference, the whole file comes back in one call. A null
                // result gives a null response.
                FileData fileData = ServiceHolder.CommonActionService.ProcessDownloadFileAction(ContextHolder.GetCurrentUserContext(), actionUniqueId, entityId);
                if (fileData != null)
                    return File(fileData.Contents.ToArray(), "application/binary", fileData.FileName);
                else
                    return null;
            }
        }

        public FileContentResult ProcessMultipleDownloadFileAction(FormCollection formCollection)
        {
            // The action id is URL-decoded and the entities JSON is HTML-decoded before parsing,
            // to match how the form posts them.
            string actionUniqueId = HttpUtility.UrlDecode(formCollection["actionUniqueId"]);
            EntityAction[] entities = JsonConvert.DeserializeObject<EntityAction[]>(HttpUtility.HtmlDecode((formCollection["entities"])));
            FileData fileData = ServiceHolder.CommonActionService.ProcessDownloadFileMultipleAction(ContextHolder.GetCurrentUserContext(), actionUniqueId, entities);
            if (fileData != null)
                return File(fileData.Contents.ToArray(), "application/binary", fileData.FileName);
            else
                return null;
        }
      

        public ActionResult UploadFile(string actionUniqueId)
        {
            // qqfile carries the uploaded file's name, and the request body is the file itself.
            // Both are handed to the helper under the action's id.
            if (Request["qqfile"] == null || Request.InputStream == null)
                throw new Exception("No file to upload");

            ActionUploadFileHelper.Upload(actionUniqueId, Request["qqfile"], Request.InputStream);

            return new EmptyResult();

        }

        public ActionResult FileContentPicker(string actionUniqueId, string editingContextId, string path)
        {
            if (Request["qqfile"] == null || Request.InputStream == null)
                throw new Exception("No file to upload");
            
            Stream requestStream = Request.InputStream;
            // The buffer is sized from the request's Content-Length. The body is copied through it
            // into memory, and the whole byte array is stored as the property's value.
            byte[] buffer = new byte[Request.ContentLength];
            int size;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                while ((size = requestStream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    memoryStream.Write(buffer, 0, size);
                }

                SetValue(editingContextId, path, memoryStream.ToArray());
            }

            float contentLengthInBytes = buffer.Length;
            float contentLengthInKB = (float)contentLengthInBytes / 1024;
            // The size shown is Content-Length in kilobytes. Sizes above 10 KB are rounded to
            // whole KB, so 20480 bytes shows "20K"; smaller sizes keep two decimals, so 5000 bytes
            // shows "4.88K".
            string valueToDisplay = (contentLengthInBytes > (10 * 1024)) ? Math.Round(contentLengthInKB) + "K" : (float)(Math.Round(contentLengthInKB, 2)) + "K";
            return Json(valueToDisplay);
        }

		public ActionResult ClearFileContentPickerEditorValue(string editingContextId, string path)
		{
			// Writing null clears the stored file content.
			SetValue(editingContextId, path, null);

			return new EmptyResult();
		}

        public ActionResult SetTextArrayValue(string editingContextId, string path, string stringArrayText)
        {
            // Each line becomes one array item, so "a\nb" gives ["a", "b"]. A Windows line end
            // leaves "\r" at the end of every item but the last.
            var arr = stringArrayText.Split('\n');
            SetValue(editingContextId, path, arr);
            return new EmptyResult();
        }
        public ActionResult AddGroupNameToList(string editingContextId, string path, string[] groupListBoxText)
        {
            var list = new List<string>();

            // The posted values are copied in order into a new string array, which replaces the
            // property's value.
            foreach (string text in groupListBoxText)
            {
                list.Add(text);
            }
            SetValue(editingContextId, path, list.ToArray());
            return new EmptyResult();
        }

        public ActionResult SetShortcutValue(string editingContextId, string path, string shortcutEditorText)
        {
            try
            {
                var shortcutInfo = new ShortcutInfo();
                shortcutInfo.KeyName = shortcutEditorText;
                // Only the exact texts "Shift +", "Control +" and "Alt +" set a modifier flag with
                // an empty key name. Any other text becomes the key name with no modifiers, so
                // "Control + S" is stored entirely as KeyName.
                if (shortcutEditorText == "Shift +")
                {
                    shortcutInfo.Shift = true;
                    shortcutInfo.KeyName = "";
                }
                if (shortcutEditorText == "Control +")
                {
                    shortcutInfo.Control = true;
                    shortcutInfo.KeyName = "";
                }
                if (shortcutEditorText == "Alt +")
                {
                    shortcutInfo.Alt = true;
                    shortcutInfo.KeyName = "";
                }

                string[] stringArr = path.Split(',');

                DataPair pair = new DataPair();
                pair.Name = "value";
                pair.OutputValue = shortcutInfo;

                // Any exception from building or writing the value is swallowed, so this action
                // always returns an empty result.
                ServiceHolder.ContextProviderService.SetValue(ContextHolder.GetCurrentUserContext(), editingContextId, stringArr, pair);
            }
            catch (Exception ex)
            {
                // ignored
            }

            return new EmptyResult();
        }

        public ActionResult RemoveGroupNameFromList(string editingContextId, string path, string[] listBoxText)
        {
            try
            {
                string[] stringArr = path.Split(',');
                var list = new List<string>();

                // A null list from the client writes an empty array, which removes every group
                // name.
                if (listBoxText != null)
                {
                    foreach (string text in listBoxText)
                    {
                        list.Add(text);
                    }
                }
                else
                {
                    list.Clear();
                }

                DataPair pair = new DataPair();
                pair.Name = "value";
                pair.OutputValue = list.ToArray();

                // As in SetShortcutValue, errors are swallowed and an empty result is always
                // returned.
                ServiceHolder.ContextProviderService.SetValue(ContextHolder.GetCurrentUserContext(), editingContextId, stringArr, pair);
            }
            catch (Exception ex)
            {
                // ignored
            }

            return new EmptyResult();
        }
	}
}
