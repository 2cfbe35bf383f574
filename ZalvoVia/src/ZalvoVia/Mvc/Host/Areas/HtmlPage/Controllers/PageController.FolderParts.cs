/*
 * Serves the page area's report suggestions, tag picker, favorites, uploads, documents, comments,
 * folder-data saves, incremental search and chat endpoints. Each action gets the current user
 * context from ContextHolder and passes it to a service client, then returns JSON, a view, a
 * partial view or a raw response. Folder data goes through the session cache: SaveAccountInfo
 * edits the cached folder view's data pairs and commits them, while SaveFolderData commits the
 * changed data and then refreshes the cache. Uploads come back to the browser as base64 text.
 * AddDocument and AddComment split their document argument on commas, taking the file name from
 * the first part and the base64 contents from the second. The chat actions find or create the
 * folder's chat, then list its participants, message history and invite actions.
 */
namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Collections.Generic;
    using System.Web;
    using ZalvoVia.Mvc.Host.Controllers;
    using ZalvoVia.Mvc.Host.Helpers;
    using ZalvoVia.Mvc.Host.Models.Account;

    using TorveNor.Data.ORMapper;
    using TorveNor.Design.ConfigurationStorage.Attributes;
    using TorveNor.Design.DataStructure;
    using TorveNor.Design.Report;
    using TorveNor.Design.Report.Service;
    using TorveNor.Design.Report.Service.Comunication;
    using TorveNor.ServiceLayer;
    using TorveNor.ServiceLayer.Actions;
    using TorveNor.ServiceLayer.Actions.Common;
    using TorveNor.ServiceLayer.Services.Accounts;
    using TorveNor.ServiceLayer.Services.Chat;
    using TorveNor.ServiceLayer.Services.ConfigurationStorage;
    using TorveNor.ServiceLayer.Services.ContextData;
    using TorveNor.ServiceLayer.Services.Document;
    using TorveNor.ServiceLayer.Services.Folder;
    using TorveNor.ServiceLayer.Utilities;
    using TorveNor.Utilities;
    using System.Reflection;
    using System.Web.Mvc;
    using System.Collections;

    using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
    using ZalvoVia.Security;


    using TorveNor.Data.DataTypes;
    using Welnotec.Components.Page;

    using ContextHolder = Security.ContextHolder;
    using TorveNor.Design.Report;

    using ReturnValue = TorveNor.ServiceLayer.Services.ContextData.DataPair;

    /// <summary>
    /// Controlls MDC page rendering and actions. This controller covers a lot of different methods and is very
    /// extensible.
    /// </summary>
    public partial class PageController : DecisionsController
    {
        #region Search functions

        /// <summary>
        /// Flattens the report tree into a name-sorted, de-duplicated list for suggestions. A
        /// top-level node is kept when it is a report and not a default. Otherwise only its direct
        /// children that are non-default reports are kept, so the walk goes one level deep.
        /// </summary>
        public JsonResult GetReportsForSuggestion(string defaultReportId, string defaultFolderId, string currentFolderID,
            string selectedPickerReportSource)
        {
            // The trailing false is passed through to GetReportForTree with the same ids the
            // caller supplied.
            ReportForTree[] result = GetReportForTree(defaultReportId, defaultFolderId, currentFolderID, selectedPickerReportSource, false);
            List<ReportForTree> SearchResult = new List<ReportForTree>();
            foreach (ReportForTree report in result)
            {
                // The exact type comparison skips null entries and also any object whose runtime
                // type derives from ReportForTree.
                if (report != null && report.GetType() == typeof(ReportForTree))
                {
                    if (!report.IsDefault && report.IsReport)
                    {
                        SearchResult.Add(report);
                    }
                    else if (report.Children.Length > 0)
                    {
                        // A default or non-report node with no children adds nothing to the
                        // result.
                        SearchResult.AddRange(IncludeInSearchResult(report.Children).ToList());
                    }
                }
            }
            // Sort first, then de-duplicate: GroupBy keeps groups in first-seen order, so the
            // result stays name-ordered. For each Id it keeps the entry with the smallest name.
            // Example: (7,"Beta"), (3,"Alpha"), (7,"Alpha copy") sorts to Alpha(3), Alpha copy(7),
            // Beta(7) and yields Alpha(3), Alpha copy(7).
            result = SearchResult.OrderBy(item => item.Name).ToArray();
            result = result.GroupBy(report => report.Id).Select(r => r.First()).ToArray();
            // AllowGet lets this JSON be returned to GET requests.
            return new DecisionsJsonResult { Data = result.ToArray(), JsonRequestBehavior = JsonRequestBehavior.AllowGet };
        }

        /// <summary>
        /// Filters one level only and does not recurse into grandchildren.
        /// </summary>
        private ReportForTree[] IncludeInSearchResult(ReportForTree[] element)
        {
            element = element.Where(item => !item.IsDefault && item.IsReport).ToArray();
            return element;
        }
        #endregion
        #region POST ACTIONS AND HELPER VIEWS

        /// <summary>
        /// Passes the entity identifiers to the tag picker view through ViewData and calls no
        /// service.
        /// </summary>
        public ActionResult DisplayTagPicker(string entityTypeName, string entityId, string entityType)
        {
            ViewData["EntityTypeName"] = entityTypeName;
            ViewData["EntityId"] = entityId;
            ViewData["EntityType"] = entityType;
            return View("~/Areas/HtmlPage/Views/Page/_TagPicker.cshtml");
        }

        /// <summary>
        /// Adds the report to the current user's favorites through the report view service and
        /// answers JSON true; if the service throws, the exception propagates.
        /// </summary>
        public ActionResult AddReportToFavorites(string reportId, string folderId)
        {
            var context = ContextHolder.GetCurrentUserContext();
            var serviceClient = ServiceHolder.ReportViewService;
            serviceClient.AddReportToFavorites(context, reportId);
            return Json(true);
        }

        [HttpPost]
        public ActionResult SaveAccountInfo(AccountInfoModel model)
        {
            var context = ContextHolder.GetCurrentUserContext();
            var folderService = ServiceHolder.FolderService;
            // Reads the folder view from the session cache, so it must already have been cached
            // for this session and folder id.
            var folderView = SessionSpecificCache.GetFolderViewData(model.FolderID);
            var folder = folderView.FolderData;
            foreach (var data in folder)
            {
                switch (data.Name)
                {
                    case "FirstName":
                        data.OutputValue = model.FirstName;
                        break;
                    case "MiddleInitial":
                        data.OutputValue = model.MiddleInitial;
                        break;
                    case "LastName":
                        data.OutputValue = model.LastName;
                        break;
                    case "AddressLine1":
                        data.OutputValue = model.Address1;
                        break;
                    case "AddressLine2":
                        data.OutputValue = model.Address2;
                        break;
                    case "City":
                        data.OutputValue = model.City;
                        break;
                    case "State":
                        data.OutputValue = model.State;
                        break;
                    case "Country":
                        data.OutputValue = model.Country;
                        break;
                    case "PostalCode":
                        data.OutputValue = model.PostalCode;
                        break;
                    case "EmailAddress":
                        data.OutputValue = model.EmailAddress;
                        break;
                    case "TwitterID":
                        data.OutputValue = model.TwitterId;
                        break;
                }
            }
            // Commits the whole data array, untouched pairs included, then renders the account
            // info view with the posted model.
            folderService.CommitAdditionalFolderData(context, model.FolderID, folder);
            return View("~/Areas/HtmlPage/Views/Page/_AccountInfoView.cshtml", model);
        }

        /// <summary>
        /// Expects the file name in the qqfile request value and the file bytes as the raw request
        /// body. Returns a three-item JSON array: name, base64 contents and byte length as a
        /// string. Example: a body of bytes 1,2,3 gives "AQID" and "3".
        /// </summary>
        public ActionResult UploadDocument(string actionUniqueId)
        {
            if (Request["qqfile"] == null || Request.InputStream == null)
                throw new Exception("No file to upload");
            // The buffer is sized from the input stream length, so the base64 text and the
            // reported length both cover that many bytes.
            byte[] fileContents = new byte[Request.InputStream.Length];
            Request.InputStream.Read(fileContents, 0, fileContents.Length);
            string encoded = Convert.ToBase64String(fileContents, 0, fileContents.Length);
            List<string> file = new List<string>();
            file.Add(Request["qqfile"]);
            file.Add(encoded);
            file.Add(Convert.ToString(fileContents.Length));
            return Json(file);
        }

        [HttpPost]
        public DecisionsJsonResult UploadImage(string actionUniqueId)
        {
            string file;
            byte[] fileContents = null;
            if (string.IsNullOrEmpty(Request["qqfile"]))
            {
                // Files[0] requires at least one posted file when qqfile is empty.
                HttpPostedFileBase request = Request.Files[0];
                MemoryStream ms = new MemoryStream();
                request.InputStream.CopyTo(ms);
                fileContents = ms.ToArray();
                file = Convert.ToBase64String(fileContents, 0, fileContents.Length);
            }
            else
            {
                fileContents = new byte[Request.InputStream.Length];
                var len = Request.InputStream.Read(fileContents, 0, (int)Request.InputStream.Length);
                file = Convert.ToBase64String(fileContents, 0, fileContents.Length);
            }
            
            // The base64 string is sent as the result data with content type text/html.
            return new DecisionsJsonResult { Data = file, ContentType = "text/html" };
        }

        [ChildActionOnly]
        public ActionResult AddDocumentPart(Welnotec.Components.Page.AddDocumentPart model, string folderId, string InstanceId)
        {
            AddDocumentModel AddDocumentModel = new AddDocumentModel();
            AddDocumentModel.addDocumentpart = model;
            AddDocumentModel.FolderID = folderId;
            AddDocumentModel.InstanceID = InstanceId;
            AbstractUserContext context = ContextHolder.GetCurrentUserContext();
            Document[] documents;
            DocumentServiceClient portalDocumentService = new DocumentServiceClient();
            documents = portalDocumentService.GetDocumentsByFolderId(context, folderId);
            AddDocumentModel.AllExistingDocument = documents;
            return PartialView("~/Areas/HtmlPage/Views/Page/_AddDocument.cshtml", AddDocumentModel);
        }

        [HttpPost]
        public ActionResult AddDocument(string document, string folderId, string title, string description)
        {
            try
            {
                if (string.IsNullOrEmpty(document))
                    throw new ArgumentNullException("No file selected");
                // The value is expected as "filename,base64"; base64 itself contains no commas, so
                // the file name part must not contain one either.
                string[] filesString = document.Split(',');
                FileData file = new FileData();
                file.FileName = filesString[0];
                file.Contents = Convert.FromBase64String(filesString[1]);
                // An empty title falls back to the file name.
                if (string.IsNullOrEmpty(title))
                    title = file.FileName;
                TitleDescriptionAndFile titleAndFile = new TitleDescriptionAndFile { Title = title, File = file, Description = description };
                AbstractUserContext context = ContextHolder.GetCurrentUserContext();
                DocumentServiceClient portalDocumentService = new DocumentServiceClient();
                portalDocumentService.AddDocument(context, folderId, titleAndFile);
            }
            catch (Exception)
            {
                Response.StatusCode = (int)System.Net.HttpStatusCode.InternalServerError;
            }          
            return null;
        }

        [HttpPost]
        public ActionResult AddComment(string document, string folderId, string title, string description, string commentType)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(folderId))
                {
                    throw new ArgumentNullException(folderId, "FolderID is has not been provided");
                }
                // Only the two quick comment kinds may omit the title.
                if (commentType != "QuickComment" && commentType != "QuickCommentFromFolderActivityPart")
                {
                    if (string.IsNullOrWhiteSpace(title))
                    {
                        throw new ArgumentNullException(title, "Please Enter The Title");
                    }
                }
                AbstractUserContext context = ContextHolder.GetCurrentUserContext();
                TorveNor.ServiceLayer.Services.Comment.CommentServiceClient commentService = new TorveNor.ServiceLayer.Services.Comment.CommentServiceClient();
                TorveNor.ServiceLayer.Services.Comment.Comment comment = new TorveNor.ServiceLayer.Services.Comment.Comment();

                // The comment object is built for every kind, but only DefaultComment and
                // AllowAddDoc send it; the quick kinds send just the description.
                comment.CommentName = title;
                comment.EntityFolderID = folderId;
                comment.CommentDescription = description;
                switch (commentType)
                {
                    case "DefaultComment":
                        commentService.AddComment(context, folderId, comment);
                        break;
                    case "QuickComment":
                        if (string.IsNullOrWhiteSpace(description))
                            throw new ArgumentNullException(description, "Enter the comment description");
                        commentService.AddQuickComment(context, folderId, description);
                        break;

                    case "QuickCommentFromFolderActivityPart":
                        if (string.IsNullOrWhiteSpace(description))
                            throw new ArgumentNullException(description, "Enter the comment description");
                        // The text is URL-decoded and then HTML-encoded, so the user's text is
                        // stored as literal text inside a fixed-font HTML body. Example: "a%3Cb"
                        // becomes "a<b", then "a&lt;b".
                        description = HttpUtility.UrlDecode(description);
                        description = string.Format("<html><head></head><body style=\"font-family: 'Arial'; font-size: 12px\">{0}</body></html>", HttpUtility.HtmlEncode(description));
                        commentService.AddQuickComment(context, folderId, description);
                        break;
                    //DocumentComment
                    case "AllowAddDoc":
                    {
                        if (string.IsNullOrWhiteSpace(document))
                            throw new ArgumentNullException(document, "Attach the document");
                        // Uses the same "filename,base64" split as AddDocument, attaching the file
                        // to the comment.
                        var files = document.Split(',');
                        FileData file = new FileData();
                        file.FileName = files[0];
                        file.Contents = Convert.FromBase64String(files[1]);
                        commentService.AddDocumentComment(context, folderId, comment, file);
                        break;
                    }
                }
            }
            catch(Exception e)
            {
                Response.StatusCode = (int)System.Net.HttpStatusCode.InternalServerError;
                Response.StatusDescription = e.InnerException != null ? e.InnerException.ToString() : e.Message;
            }
            return null;
        }

        /// <summary>
        /// Removes the report from the current user's favorites and answers JSON true.
        /// </summary>
        public ActionResult RemoveReportFromFavorites(string reportId, string folderId)
        {
            var context = ContextHolder.GetCurrentUserContext();
            var serviceClient = ServiceHolder.ReportViewService;
            serviceClient.RemoveReportFromFavorites(context, reportId);
            return Json(true);
        }

        /// <summary>
        /// Commits the changed folder data from FolderDataHelper, then refreshes the session cache.
        /// Refreshing after the commit means later cached reads include the saved values. Returns
        /// the folder id it was given.
        /// </summary>
        public string SaveFolderData(string folderId)
        {
            ServiceHolder.FolderService.CommitAdditionalFolderData(ContextHolder.GetCurrentUserContext(), folderId,
                FolderDataHelper.GetChangedData(folderId));

            SessionSpecificCache.RefreshFolderViewData(folderId);
            return folderId;
        }

        /// <summary>
        /// newValue comes from a custom model binder and may be of any type; only string values are
        /// URL-decoded. An empty dataName saves nothing and returns false. Otherwise the value is
        /// wrapped in a DataPair, aliased here as ReturnValue, and the helper's success flag is
        /// returned.
        /// </summary>
        public JsonResult SaveDataElement(string folderId, [ModelBinder(typeof(Model_Binders.DynamicParameterModelBinder))] object newValue, string dataName)
        {
            bool success = false;
            if (newValue is string)
            {
                newValue = HttpUtility.UrlDecode((string)newValue);
            }

            if (!string.IsNullOrEmpty(dataName))
            {
                var dataPair = new ReturnValue
                {
                    Name = dataName,
                    OutputValue = newValue
                };
                success = FolderDataHelper.SaveDataElement(folderId, dataPair);
            }
            return Json(success);
        }

        #endregion

        /// <summary>
        /// Gets the first ten folder entities matching an incremental search, searching either all
        /// folder entity types or the '*'-separated types given.
        /// </summary>
        public ActionResult IncrementalSearch(string str, bool SearchAllTypes, bool Description, string componentId, string type)
        {
            var context = ContextHolder.GetCurrentUserContext();
            var folderService = ServiceHolder.FolderService;
            var dataStructureService = new DataStructureServiceClient();

            // The full list of folder entity types is fetched even when only the given types are
            // searched.
            var entityTypes = dataStructureService.GetAllFolderEntityTypes(context);
            EntityTypeInfo[] typeInfo;
            if (SearchAllTypes)
            {
                typeInfo = entityTypes.Select(t => new EntityTypeInfo { EntityTypeName = t }).ToArray();
            }
            else
            {
                // The type list is split on '*'; for example "A*B" becomes two EntityTypeInfo
                // entries, A and B.
                var searchTypes = type.Split('*');
                typeInfo = (searchTypes).Select(t => new EntityTypeInfo { EntityTypeName = t }).ToArray();
            }

            EntityHeaderData[] results = folderService.SearchEntities(context, str,
                typeInfo, true, Description);
            ViewData["componentId"] = componentId;
            ViewData["checkDescription"] = Description;
            // Results are capped at ten; fewer are passed through unchanged.
            EntityHeaderData[] truncatedResults = results.Take(10).ToArray();
            return PartialView("~/Areas/HtmlPage/Views/Page/_IncrementalSearchPart.cshtml", truncatedResults);
        }

        /// <summary>
        /// Gets or Opens the existing chat attached to folder view
        /// </summary>
        public ActionResult OpenChatPartView(string folderId, string componentId)
        {
            Welnotec.Components.Page.Chat.ChatPart model = new Welnotec.Components.Page.Chat.ChatPart();
            AbstractUserContext context = ContextHolder.GetCurrentUserContext();
            ChatServiceClient chatService = new ChatServiceClient();
            FolderServiceClient folderService = ServiceHolder.FolderService;
            EntityTypeInfo entityTypeInfo = new EntityTypeInfo()
            {
                EntityTypeName = typeof(Folder).FullName,
                ExtensionTypeName = typeof(ChatData).FullName
            };
            // Looks for an existing chat as a Folder entity with the ChatData extension under this
            // folder.
            EntitySearchReturn searchResult = folderService.GetEntitiesForFolder(context, folderId, new EntityTypeInfo[] { entityTypeInfo }, 1);
            EntityActionType[] RequiredActions = new EntityActionType[] { EntityActionType.QUEUE, 
                EntityActionType.INVITE , 
                EntityActionType.FILE , 
                EntityActionType.FORM , 
                EntityActionType.DELETE};
            BaseActionType[] Actions = folderService.GetActionsForAnyEntity(context, RequiredActions, entityTypeInfo.EntityTypeName, folderId);
            string chatId = string.Empty;
            // Reuses the first chat found. Otherwise it creates a never-closing group chat named
            // "Chat" bound to this folder, so later calls find and reuse it.
            if (searchResult != null &&
                searchResult.EntityIdentifiers != null &&
                searchResult.EntityIdentifiers.Length > 0)
            {
                chatId = searchResult.EntityIdentifiers[0].Id;
            }else
            {
                chatId = chatService.CreateChat(context, "Chat", ChatType.GROUP, ChatClosingOptions.NEVER_CLOSE, folderId, "30");
            }
            // The current account supplies the email address the chat view receives.
            Account account = UserSpecificCache.GetCurrentAccount();
            SilverlightComponentModel ParentModel = new SilverlightComponentModel(null, null)
            {
                UserContext = context
            };
            model.ChatId = chatId;
            
            ViewData["componentId"] = componentId;
            ViewData["userEmailId"] = account.EmailAddress;
            ViewData["context"] = context;
            // Uses reflection to build the generic typed component model for ChatPart from a
            // (ChatPart, parent model) constructor. If that constructor is absent, it falls back
            // to the base component model wrapping the same part.
            Type typedModelType = typeof(TypedSilverlightComponentModel<>).MakeGenericType(model.GetType());
            SilverlightComponentModel viewModel = null;
            ConstructorInfo typedModelConstructor = typedModelType.GetConstructor(new Type[] { model.GetType(), typeof(SilverlightComponentModel) });
            if (typedModelConstructor != null)
                viewModel = (SilverlightComponentModel)typedModelConstructor.Invoke(new object[] { model, ParentModel });
            else
                viewModel = new SilverlightComponentModel(model, ParentModel);
            
            return PartialView("~/Areas/HtmlPage/Views/Page/ChatPartView.cshtml", viewModel);
            
        }
        /// <summary>
        /// Gets participation for a chat attached to a folder
        /// </summary>
        public PartialViewResult refreshChatParticipantsView(string componentId, string folderId)
        {
            AbstractUserContext context = ContextHolder.GetCurrentUserContext();
            //Gets a chat attached to Id
            ChatServiceClient chatService = new ChatServiceClient();
            // Participants are looked up by the folder id passed in.
            TorveNor.ServiceLayer.Services.Chat.ChatParticipant[] participantsCurrent = chatService.CurrentParticipants(context, folderId);
            ViewData["componentId"] = componentId;
            ViewData["folderId"] = folderId;
            return PartialView("~/Areas/HtmlPage/Views/Page/_ChatPartParticipantsView.cshtml", participantsCurrent);
        }
        /// <summary>
        /// Refreshes Chat history
        /// </summary>
        public PartialViewResult ChatMessageRefresh(string days, string chatID, string component, string userEmailIdd)
        {
            AbstractUserContext context = ContextHolder.GetCurrentUserContext();
            // Convert.ToInt32 gives 0 for a null string and throws on non-numeric text.
            int daysToRetrieve = Convert.ToInt32(days);
            DateTime oldestRequestedMessageDate = DateTime.Today.Subtract(TimeSpan.FromDays(daysToRetrieve));
            ChatMessage[] requestedMessagesHistory = null;
            // A positive count fetches messages from midnight that many days before today up to
            // now; for example, 3 starts at midnight three days ago. Zero or a negative count
            // fetches the whole history.
            if (daysToRetrieve > 0)
            {
                requestedMessagesHistory = new ChatServiceClient().GetMessageHistory(context, chatID, oldestRequestedMessageDate, DateUtilities.Now());
            }
            else
            {
                requestedMessagesHistory = new ChatServiceClient().GetMessageHistoryFromBeginning(context, chatID, DateUtilities.Now());
            }
            // Only exactly zero marks history as unavailable for the view; a negative count does
            // not.
            if (daysToRetrieve == 0)
            {
                ViewData["IsHistoryAvailable"] = "none";
            }
            ViewData["oldestRequestedMessageDate"] = oldestRequestedMessageDate;
            ViewData["componentId"] = component;
            // The view receives the chat id under the folderId key.
            ViewData["folderId"] = chatID;
            ViewData["userEmailId"] = userEmailIdd;
            return PartialView("~/Areas/HtmlPage/Views/Page/_ChatPartMessageView.cshtml", requestedMessagesHistory);
        }
        /// <summary>
        /// Gets all the chat actions
        /// </summary>
        public ActionResult GetChatAction(string instanceID, string folderID, string actionEntityName, string actionEntityID, string ActionType, bool ShowDescription = false)
        {
            // Returns a plain JSON string instead of the view when no entity id is given.
            if(string.IsNullOrWhiteSpace(actionEntityID))
                return Json("no actions provided", JsonRequestBehavior.AllowGet);
            var context = ContextHolder.GetCurrentUserContext();
            var folderService = ServiceHolder.FolderService;
            EntityDescriptionAndActions ChatMenuItemData;
            EntityDescriptionAndActions menuItems = new EntityDescriptionAndActions();
            List<ActionHeader> menuItemList = new List<ActionHeader>();
            //filling the pulldown menu
            if (ActionType == "Invite")
            {
                ChatMenuItemData = folderService.GetDescriptionAndActionsForAnyEntity(context, new EntityActionType[] {EntityActionType.FILE, EntityActionType.FORM , EntityActionType.INVITE }
                    , actionEntityName, actionEntityID);
                // Keeps only the action headers whose Ca equals "Invite".
                IEnumerable<ActionHeader> CanInviteInChat = from s in ChatMenuItemData.ActionHeaders where s.Ca == "Invite" select s;
                if (CanInviteInChat.Any())
                {
                    menuItemList.AddRange(CanInviteInChat.ToArray());
                }
                menuItems.Description = ChatMenuItemData.Description;
            }
            
            menuItems.ActionHeaders = DoActionFiltering(menuItemList.ToArray());
            ViewData["MenuInstanceID"] = instanceID;
            ViewData["ActionEntityID"] = actionEntityID;
            ViewData["EntityTypeName"] = actionEntityName;
            // The same instance id is stored under both MenuInstanceID and ReportInsatnceID.
            ViewData["ReportInsatnceID"] = instanceID;
            ViewData["FolderID"] = folderID;
            ViewData["ShowDescription"] = ShowDescription;

            return View("~/Areas/HtmlPage/Views/Page/_ActionsAndDescription.cshtml", menuItems);
        }
        /// <summary>
        /// Downloads the document
        /// </summary>
        public void ChatDocumentDownload(string documentId)
        {
            AbstractUserContext context = ContextHolder.GetCurrentUserContext();
            DocumentServiceClient DocumentService = new DocumentServiceClient();
            FileData file = DocumentService.GetDocumentData(context, documentId);
            byte[] fileContents = file.Contents;
            Response.ContentType = file.FileType;
            Response.AppendHeader("Content-Length", file.Length.ToString());
            // The file name is quoted when it contains a space, comma or semicolon. Example: "q1
            // report.pdf" gives attachment; filename="q1 report.pdf", while "notes.txt" gives
            // attachment; filename=notes.txt.
            Response.AppendHeader("Content-Disposition", string.Format(file.FileName != null && file.FileName.IndexOfAny(new[] { ' ', ',', ';' }) >= 0 ? "attachment; filename=\"{0}\"" : "attachment; filename={0}", file.FileName));
            Response.OutputStream.Write(fileContents, 0, fileContents.Length);
            Response.Flush();
        }
    }
}
