/*
 * Serves the pickers that edit property-grid values in the browser: entity and folder trees, a
 * relations tree, an approval chain editor, an image/document picker with file upload, and an
 * Active Directory picker. Most load actions render a partial view or return JSON. The submit
 * actions write the chosen value into the user's editing context at a comma-separated path,
 * through ContextProviderService or SetValue. State is shared across requests through
 * ControlDataCache, the DynamicObjectContextProvider registry and the session file holder.
 * Approval chain edits must start with GetApprovalChainEditorContextId, and an uploaded image is
 * stored by ImageInfoFilePicker before SubmitImageInfoEditorValue can claim it by its session key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Models;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using ZalvoVia.Mvc.Host.Utilities;
using ZalvoVia.Security;
using TorveNor.Data.DataTypes;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Services.Image;
using TorveNor.ServiceLayer.Services.Approvals;
using TorveNor.ServiceLayer.Services.Document;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using System.IO;
using System.Runtime.CompilerServices;
using ZalvoVia.Mvc.Host.Tree;
using ZalvoVia.Mvc.Host.Models.Tree;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers;

namespace ZalvoVia.Mvc.Host.Controllers
{

    public partial class ActionController : DecisionsController
    {

        /// <summary>
        /// Renders the root level of the entity picker folder tree; the selected entity's id and
        /// name are passed through ViewBag unchanged so the view can show the current selection.
        /// </summary>
        public ActionResult LoadRootFolderTree(string CurrentFolderId, SelectElementRegistrationTreeModel Model, string selectedEntityId, string selectedEntityName)
        {
            FolderInfoData[] folders = new FolderInfoData[] { };
            // Folders are only fetched when some type, filter or setting narrows the tree;
            // otherwise the view gets an empty list. The picker's folder visibility becomes the
            // user's current one, which its sub-folder loads keep.
            if (Model.EntityTypeInfos != null || Model.Filters != null || Model.Settings != null)
            {
                ElementRegistrationHelper.SetFolderVisibility(Model.Settings.FolderVisibility);
                folders = ElementRegistrationHelper.GetFolders("", CurrentFolderId, Model.EntityTypeInfos, Model.Filters, Model.Settings);
            }
            // The folders go to the view through ViewBag, not as the view model, so the partial
            // view reads FolderDataList; it is an empty array when nothing narrowed the tree.
            ViewBag.FolderDataList = folders;
            ViewBag.SelectedEntityId = selectedEntityId;
            ViewBag.SelectedEntityName = selectedEntityName;
            return PartialView("~/Views/Action/PropertyGrid/EntityPickerRootFolderTreeView.cshtml");
        }

        /// <summary>
        /// Builds one root node for the relations tree, labelled with the node model's label, with
        /// an empty folder id and HasSubFolders set so the tree treats it as expandable.
        /// </summary>
        public ActionResult GetRelationsTreeView(IHtmlNodeModel model)
        {
            // A missing model gives an empty response instead of a view.
            if (model == null)
                return new EmptyResult();

            FolderForTreeViewModel treeViewModel = null;

            treeViewModel = new FolderForTreeViewModel()
            {
                FolderForTree = new FolderForTree
                {
                    FolderID = "",
                    FolderName = model.Label,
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
            return PartialView("~/Views/Shared/DisplayTemplates/FolderForTreeViewModel.cshtml", treeViewModel);
        }

        /// <summary>
        /// Looks up the root node model cached under ModelKey and finds the child whose Label
        /// equals Label. It initializes that child's tree and returns its children's labels as a
        /// JSON string array. The array is empty when the key is blank, the cache has no entry, no
        /// child matches, or the match is not an HtmlNodeModelBase&lt;ViewRelationsTreeModel&gt;.
        /// </summary>
        public ActionResult GetRelationTreeExpandedNodes(string ModelKey, string Label)
        {
            ControlDataModel cdMldel;
            ViewRelationsRootNodeModel nodeModel = null;
            if (!string.IsNullOrWhiteSpace(ModelKey))
            {
                cdMldel = ControlDataCache.GetControlData(ModelKey);
                if (cdMldel != null)
                {
                    // This is a direct cast, so a cached model of another type throws
                    // InvalidCastException instead of leaving nodeModel null.
                    nodeModel = (ViewRelationsRootNodeModel)cdMldel.Model;
                }
            }

            List<string> labels = new List<string>();
            List<IHtmlNodeModel> models = new List<IHtmlNodeModel>();

            if (nodeModel != null && nodeModel.Model.Nodes.Any())
            {
                // Labels are compared exactly, and only the first match is used, so among siblings
                // with duplicate labels the earliest wins.
                var folderResult = nodeModel.Model.Nodes.FirstOrDefault(n => n.Label == Label);
                var folderModel = folderResult as HtmlNodeModelBase<ViewRelationsTreeModel>;
                if (folderModel != null)
                {
                    // Initialize runs on each request before Nodes is read, so the child list is
                    // built before its labels are taken.
                    folderModel.Model.Initialize();
                    models.AddRange(folderModel.Model.Nodes);
                }
            }

            labels.AddRange(models.Select(n => n.Label));
            return Json(labels.ToArray());
        }

        /// <summary>
        /// Turns a '#'-separated label string into folder nodes, one for each piece; "A#B" gives
        /// nodes A and B. An empty string still yields one node with an empty name because Split
        /// returns one element, and a null argument throws.
        /// </summary>
        public ActionResult GetRelationTreeExpandedView(string nodeModels)
        {
            string[] labels = nodeModels.Split('#');
            var models = new List<FolderForTreeViewModel>();
            for (int i = 0; i < labels.Length; i++)
            {
                models.Add(new FolderForTreeViewModel()
                {
                    FolderForTree = new FolderForTree
                    {
                        FolderID = "",
                        FolderName = labels[i],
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
                });
            }
            return PartialView("~/Views/Action/RelationsTreeView.cshtml", models.ToArray());
        }

        public ActionResult GetMultipleEntityPickerContent(string editorId, string pathString, string folderId, string entityPickerCallBack = "")
        {
            // The callback name travels through ViewBag so the view can call the client function
            // once entities are picked.
            EntityPickerContentModel entityPickerModel = GetEntityPickerModel(editorId, pathString, folderId);
            ViewBag.CallBackFunction = entityPickerCallBack;
            return PartialView("~/Views/Action/PropertyGrid/MultipleEntityPickerContent.cshtml", entityPickerModel);
        }

        /// <summary>
        /// Reads the picker's settings from the context provider node at pathString: element types
        /// come from the "ElementTypeInfo" editor configuration value and entity types from
        /// "EntityTypesInfo".
        /// </summary>
        public EntityPickerContentModel GetEntityPickerModel(string editorId, string pathString, string folderId)
        {
            ContextProviderNodeModel nodeModel = GetContextProviderNodeModel(pathString, editorId);
            var model = new EntityPickerContentModel
            {
                EditingContextID = nodeModel.EditingContextID,
                RootFolderId = folderId,
                ElementTypes = PropertyGridHelper.GetEditorConfigurationValue<ElementType[]>(nodeModel.ContextProviderNode.EditorConfigurationValues, "ElementTypeInfo"),
                EntityTypeInfos = PropertyGridHelper.GetEditorConfigurationValue<EntityTypeInfo[]>(nodeModel.ContextProviderNode.EditorConfigurationValues, "EntityTypesInfo")
            };
            // This overwrites the id taken from the node model, so the returned EditingContextID
            // always equals the editorId argument.
            model.EditingContextID = editorId;
            return model;
        }

        /// <summary>
        /// This method will populate the content based on provided root folder id and entity type name
        /// Ideally this should be used for finding user and group
        /// </summary>
        public ActionResult GetEntityPickerContentByEntityTypeName(string rootFolderId, string entityTypeName, string editingId, string entityPickerCallBack = "")
        {
            // The picker is narrowed to a single entity type known only by its name, with no other
            // type information set.
            var model = new EntityPickerContentModel
            {
                EntityTypeInfos = new EntityTypeInfo[] { new EntityTypeInfo() { EntityTypeName = entityTypeName } },
                RootFolderId = rootFolderId,
                EditingContextID = editingId
            };
            ViewBag.CallBackFunction = entityPickerCallBack;
            return PartialView("~/Views/Action/PropertyGrid/EntityPickerContent.cshtml", model);
        }
        /// <summary>
        /// Fixed picker for Group entities rooted at the folder id "Groups Folder"; it sets no
        /// editing context id or callback.
        /// </summary>
        public ActionResult GetEntityPickerContentByEntityTypeNameandRootFolder()
        {
            var model = new EntityPickerContentModel
            {
                EntityTypeInfos = new EntityTypeInfo[] { new EntityTypeInfo() { EntityTypeName = typeof(Group).FullName } },
                RootFolderId = "Groups Folder"
            };
            return PartialView("~/Views/Action/PropertyGrid/EntityPickerContent.cshtml", model);
        }

        /// <summary>
        /// Fixed picker for Account entities rooted at the folder id "Accounts Folder"; like the
        /// group picker it sets no editing context id or callback.
        /// </summary>
        public ActionResult GetEntityPickerContentByEntityTypeNameandRootFolderForAccount()
        {
            var model = new EntityPickerContentModel
            {
                EntityTypeInfos = new EntityTypeInfo[] { new EntityTypeInfo() { EntityTypeName = typeof(Account).FullName } },
                RootFolderId = "Accounts Folder"
            };
            return PartialView("~/Views/Action/PropertyGrid/EntityPickerContent.cshtml", model);
        }

        /// <summary>
        /// Writes the picked ids into the editing context at the comma-split path, as a DataPair
        /// named "value".
        /// </summary>
        public ActionResult SubmitEntityPickerEditorValue(string editingContextId, string path, string entityIds, string showMultiEntityPicker)
        {
            var pathSplit = path.Split(',');
            var dp = new DataPair { Name = "value" };
            // Only the exact lowercase string "true" selects multi mode and stores every id as an
            // array. Otherwise only the first id is kept, so "a,b" stores "a"; "True" also falls
            // to single mode.
            if (showMultiEntityPicker == "true")
                dp.OutputValue = entityIds.Split(',');
            else
                dp.OutputValue = entityIds.Split(',')[0];

            ServiceHolder.ContextProviderService.SetValue(ContextHolder.GetCurrentUserContext(), editingContextId, pathSplit, dp);
            return new EmptyResult();
        }

        public ActionResult GetApprovalChainEditorView(string contextId)
        {
            // The context id string itself is the partial view's model.
            return PartialView("~/Areas/HtmlPage/Views/Page/_ApprovalChainEditorView.cshtml", contextId);
        }

        /// <summary>
        /// Returns the highest zero-based level index of the chain registered under contextId:
        /// three levels give 2. No chain, null Levels or zero levels all give 0, so a result of 0
        /// does not tell one level apart from none.
        /// </summary>
        public JsonResult GetApprovalChainEditorLevel(string contextId)
        {
            int max = 0;
            // The as cast gives null when the registered object is not an ApprovalChain, which
            // leads to the 0 result.
            ApprovalChain apChain = DynamicObjectContextProvider.GetRegisteredObject(contextId) as ApprovalChain;
            if (apChain != null)
            {
                if (apChain.Levels != null)
                {
                    max = apChain.Levels.Count();
                    if (max != 0)
                    {
                        max--;
                    }
                }
            }

            return Json(max, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Writes the chain registered under contextId to the path. An empty contextId writes an
        /// empty string in its place, and a lookup that finds no chain writes null.
        /// </summary>
        public ActionResult SetApprovalChainEditorValue(string editingContextId, string path, string contextId)
        {
            object approvalChain = string.Empty;
            if (contextId != string.Empty)
            {
                ApprovalChain apChain = DynamicObjectContextProvider.GetRegisteredObject(contextId) as ApprovalChain;
                approvalChain = apChain;
            }

            SetValue(editingContextId, path, approvalChain);
            return new EmptyResult();
        }

        /// <summary>
        /// Reads the current value at the path and registers it for editing. A missing or non-chain
        /// value is replaced by a new empty chain. The returned context id is the key that
        /// GetApprovalChainEditorLevel and SetApprovalChainEditorValue take, so this call must come
        /// first.
        /// </summary>
        public JsonResult GetApprovalChainEditorContextId(string editingContextId, string path)
        {
            var pathFromJs = path.Split(',');
            ApprovalChain apChain = ServiceHolder.ContextProviderService.GetPartialSnapshot(ContextHolder.GetCurrentUserContext(), editingContextId, pathFromJs).Value.OutputValue as ApprovalChain;

            if (apChain == null)
            {
                apChain = new ApprovalChain();
            }

            string contextId = DynamicObjectContextProvider.RegisterDynamicObjectContext(apChain, string.Empty);
            return Json(contextId, JsonRequestBehavior.AllowGet);
        }

        public ActionResult LoadImageInfoEditorContent(string editorId, string pathString, string imageType)
        {
            // The three values reach the view only through ViewData; the view gets no model.
            ViewData["editorId"] = editorId;
            ViewData["pathString"] = pathString;
            ViewData["imageType"] = imageType;
            return PartialView("~/Views/Action/PropertyGrid/ImageInfoEditorContent.cshtml");
        }

        public ActionResult OpenImageInfoFilePicker(string editorId, string pathString)
        {
            string[] path = pathString.Split(',');
            // Takes a snapshot of the node at the comma-split path in the editing context so the
            // file picker view can work against it.
            ContextProviderNode partialSnapshot = ServiceHolder.ContextProviderService.GetPartialSnapshot(ContextHolder.GetCurrentUserContext(), editorId, path);

            var model = new ContextProviderNodeModel();
            model.EditingContextID = editorId;
            model.ContextProviderNode = partialSnapshot;
            model.Path = path;
            // The array is replaced, not appended to, so any configuration values the snapshot
            // carried are dropped for this view.
            model.ContextProviderNode.EditorConfigurationValues = new DataPair[] { 
                                                new DataPair("FileType", FileType.File) }; // for normal file picker, not to store the file directly in the Image/Document Folder

            // This returns a full view rather than a partial one.
            return View("~/Views/Action/PropertyGrid/FileContentPickerEditor.cshtml", model);
        }

        /// <summary>
        /// This method works with the back-end of the fileUploader class. 
        /// The normal file uploader file picker will use this 
        /// </summary>
        /// <returns></returns>
        public ActionResult ImageInfoFilePicker(string actionUniqueId, string editingContextId, string path)
        {

            // The request must carry a "qqfile" value, used as the file name, and a body;
            // otherwise a general Exception is thrown.
            if (Request["qqfile"] == null || Request.InputStream == null)
                throw new Exception("No file to upload");

            List<string> list = new List<string>();
            Stream fileContents = Request.InputStream;
            // The buffer is sized to the request's ContentLength, and the loop copies the body
            // into the memory stream in chunks until Read returns 0. A zero length gives an empty
            // buffer, Read returns 0 at once, and the stored file is empty.
            byte[] bytes = new byte[Request.ContentLength];

            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = fileContents.Read(bytes, 0, bytes.Length)) > 0)
                {
                    ms.Write(bytes, 0, read);
                }
                // The JSON array has two entries: first the size in bytes as a string, then the
                // session key, for example ["2048", key].
                list.Add(ms.Length.ToString()); //This is here for displaying the file size

                var fileData = new FileData(Request["qqfile"], ms.ToArray());
                // The key returned here is what SubmitImageInfoEditorValue receives as
                // selectedValue for an Upload, where the file is read and removed from the
                // session.
                string fileKey = FileHolder.StorInSession(fileData, "");
                list.Add(fileKey);

                return Json(list.ToArray());
            }
        }

        public ActionResult OpenGenericPicker(string imageInfoType)
        {
            // The picker type reaches the view through ViewData only.
            ViewData["ImageInfoType"] = imageInfoType;
            return PartialView("~/Views/Action/PropertyGrid/GenericPicker.cshtml");
        }

        /// <summary>
        /// Returns HTML list items for one folder: stored images when the type is Shared, documents
        /// when it is Document, and an empty list for any other type. Image items come first, then
        /// document items are appended, with ids attribute-encoded and names HTML-encoded.
        /// </summary>
        public ActionResult LoadGenericPickerEntities(string folderId, string imageInfoType)
        {
            ImageServiceClient imgService = new ImageServiceClient();
            DocumentServiceClient docService = new DocumentServiceClient();
            ImageDocument[] images = null;
            Document[] documents = null;

            if (imageInfoType == ImageInfoType.Shared.ToString())
            {
                images = imgService.GetStoredImages(ContextHolder.GetCurrentUserContext(), folderId);
            }
            else if (imageInfoType == ImageInfoType.Document.ToString())
            {
                documents = docService.GetDocumentsByFolderId(ContextHolder.GetCurrentUserContext(), folderId);
            }

            // GetImageList is called even when images is null and then returns an empty list, to
            // which document items are added.
            List<String> imageList = GetImageList(images);

            if (documents != null)
            {
                foreach (var doc in documents)
                {
                    string listItem = "<li Id='" + HttpUtility.HtmlAttributeEncode(doc.DocumentID) + "' class='docListItem'>" +
                                                "<span class='imageLabel'>" + HttpUtility.HtmlEncode(doc.DocumentName) + "</span>" +
                                            "</li>";
                    imageList.Add(listItem);
                }
            }

            return new DecisionsJsonResult() { Data = imageList };
        }

        /// <summary>
        /// Searches shared images only; any other type returns an empty array. Every matching image
        /// is fetched and encoded before Take keeps the first 500 items.
        /// </summary>
        public ActionResult GetSearchImagesResult(string searchString, string imageInfoType)
        {
            List<String> imageList = new List<string>();

            if (imageInfoType == ImageInfoType.Shared.ToString())
            {
                ImageServiceClient svc = new ImageServiceClient();
                ImageDocument[] imageDoc = svc.SearchSharedImages(ContextHolder.GetCurrentUserContext(), searchString);
                imageList = GetImageList(imageDoc);
            }

            return Json(imageList.Take(500));
        }

        /// <summary>
        /// Makes one service call per image to fetch its bytes and embeds them in an img tag as a
        /// base64 data URL whose MIME type is always image/jpeg. The id is attribute-encoded and
        /// the name HTML-encoded; a null array gives an empty list.
        /// </summary>
        public List<String> GetImageList(ImageDocument[] images)
        {
            ImageServiceClient svc = new ImageServiceClient();
            List<String> imageList = new List<string>();

            if (images != null)
            {
                foreach (var i in images)
                {
                    byte[] imageContents = svc.GetStoredImageById(ContextHolder.GetCurrentUserContext(), i.ImageId);
                    string base64 = Convert.ToBase64String(imageContents);
                    string imageUrl = string.Format("data:image/jpeg;base64,{0}", base64);
                    string imgContent = "<li Id='" + HttpUtility.HtmlAttributeEncode(i.ImageId) + "' class='imageListItem'>" +
                                            "<img class='imageIcon' src='" + imageUrl + "'/>" +
                                            "<span class='imageLabel'>" + HttpUtility.HtmlEncode(i.Name) + "</span>" +
                                        "</li>";
                    imageList.Add(imgContent);
                }
            }
            return imageList;
        }

        /// <summary>
        /// Builds an ImageInfo from selectedValue according to the picker type and writes it to the
        /// path.
        /// </summary>
        public ActionResult SubmitImageInfoEditorValue(string editingContextId, string path, string imageInfoType, string selectedValue)
        {
            //to not break th flow of the file picker
            if (String.IsNullOrWhiteSpace(selectedValue))
                return new EmptyResult();
            ImageInfo imgInfo = new ImageInfo();
            ImageInfoType infoType;
            // Enum.TryParse here is case-sensitive and also accepts numeric strings. A type that
            // fails to parse writes nothing, and a parsed value outside the four cases writes an
            // ImageInfo with only ImageType set.
            if (Enum.TryParse(imageInfoType, out infoType))
            {
                imgInfo.ImageType = infoType;
                switch (infoType)
                {
                    case ImageInfoType.Upload:
                        {
                            imgInfo.ImageType = ImageInfoType.Upload;
                            // selectedValue is the session key from ImageInfoFilePicker, and the
                            // file leaves the session as it is read. A second submit with the same
                            // key finds no data, and an Upload ImageInfo without contents or name
                            // is still written.
                            FileData data = (FileData)FileHolder.GetFileAndRemoveFromSession(selectedValue);
                            if (data != null)
                            {
                                imgInfo.RawData = data.Contents;
                                imgInfo.ImageName = data.FileName;
                            }
                        }
                        break;
                    case ImageInfoType.Url:
                        {
                            imgInfo.ImageType = ImageInfoType.Url;
                            imgInfo.ImageUrl = selectedValue;
                        }
                        break;
                    case ImageInfoType.Shared:
                        {
                            imgInfo.ImageType = ImageInfoType.Shared;
                            imgInfo.ImageId = selectedValue;
                        }
                        break;
                    case ImageInfoType.Document:
                        {
                            imgInfo.ImageType = ImageInfoType.Document;
                            imgInfo.DocumentId = selectedValue;
                        }
                        break;

                }
                SetValue(editingContextId, path, imgInfo);
            }
            return new EmptyResult();
        }

        public ActionResult LoadADContent(string contextId, string pathString, string title, string isOrgUnit, string target, string inputList)
        {
            // Each string argument is URL-decoded before it reaches the view.
            ViewData["contextId"] = HttpUtility.UrlDecode(contextId);
            ViewData["pathString"] = HttpUtility.UrlDecode(pathString);
            ViewData["title"] = HttpUtility.UrlDecode(title);
            ViewData["isOrgUnit"] = HttpUtility.UrlDecode(isOrgUnit);

            var serializer = new JavaScriptSerializer();
            // target is deserialized from JSON into a general object graph, while inputList must
            // be a JSON string array.
            ViewData["target"] = serializer.Deserialize(target, typeof(object));
            ViewData["inputList"] = serializer.Deserialize<String[]>(inputList);

            return PartialView("~/Views/Action/PropertyGrid/ActiveDirectoryPickerContent.cshtml");
        }
        public ActionResult SubmitActiveDirectoryPickerEditorValue(string editingContextId, string path, string entityIds)
        {
            // Ids arrive separated by '#' and are stored as a string array, so "a#b" stores ["a",
            // "b"].
            SetValue(editingContextId, path, entityIds.Split('#'));
            return new EmptyResult();
        }

        public ActionResult GetADFolderTreeView(string folderId, string ounit)
        {
            // A blank folder id returns null, which MVC sends as an empty response.
            if (string.IsNullOrWhiteSpace(folderId))
                return null;
            // The helper returns a key/value pair that becomes the node's folder id and display
            // name.
            var adFolder = ActiveDirectoryHelper.GetADRootFolderForTree(folderId, ounit);

            FolderForTreeViewModel treeViewModel = null;

            // The single node has HasSubFolders false, unlike the relations tree nodes, so the
            // tree does not offer to expand it.
            treeViewModel = new FolderForTreeViewModel()
            {
                FolderForTree = new FolderForTree
                {
                    FolderID = adFolder.Key,
                    FolderName = adFolder.Value,
                    FolderTypeName = "Folder",
                    CreatedBy = string.Empty,
                    Hidden = false,
                    FullPath = string.Empty,
                    EntityFolderID = string.Empty,
                    ShowInTree = true,
                    SubMenuBehavior = SubMenuBehavior.None,
                    SubMenuGroupName = string.Empty,
                    HasSubFolders = false
                }
            };

            return PartialView("~/Views/Shared/DisplayTemplates/FolderForTreeViewModel.cshtml", treeViewModel);
        }
    }

}
