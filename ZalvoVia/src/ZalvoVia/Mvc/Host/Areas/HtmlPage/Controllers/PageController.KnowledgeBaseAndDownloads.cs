/*
 * Serves the HtmlPage area's knowledge base, action menu, notification, download, tag, report and
 * image requests. Most actions get the current user context, call a service client and pass the
 * result to a Razor view under Areas/HtmlPage/Views/Page. The download actions look up an object
 * that FileHolder keeps in the session under the given name. Reference downloads fetch the content
 * in chunks of at most 50000 bytes. EditNotificationToMe registers a ReflectionContextProvider
 * whose AfterEditComplete handler later saves the notification. GetTaggedEntities and
 * GetResourceViewerData return delimited strings instead of views.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.SessionState;
using TorveNor;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Actions.Common;
using TorveNor.ServiceLayer.Services.Document;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Services.ImportExport;
using TorveNor.ServiceLayer.Services.KnowledgeBase;
using TorveNor.ServiceLayer.Utilities;
using System.Data;
using System.Drawing;
using System.IO;
using System.Security.Principal;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using TorveNor.ServiceLayer.Services.FileReference;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Models;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using ZalvoVia.Security;
using TorveNor.Data.ORMapper;
using TorveNor.Design.Report;
using TorveNor.Design.Report.Service;
using TorveNor.Design.Report.Service.Comunication;
using System.Collections.Generic;
using TorveNor.Utilities;
using TorveNor.ServiceLayer.Services.Notifications;
using System.Web.Routing;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
	public partial class PageController : Mvc.Host.Controllers.DecisionsController
	{
        /// <summary>
        /// Renders the knowledge base items of one folder. The componentId goes to the view through
        /// ViewBag so the markup can be tied to the calling component.
        /// </summary>
        public ActionResult UpdateKnowledgeBasePart(string folderId, string componentId)
        {
            // Both ids must be present. If either is null or empty, the action returns empty
            // content and makes no service call.
            if (!string.IsNullOrEmpty(folderId) && !string.IsNullOrEmpty(componentId))
            {
                KnowledgeBaseServiceClient service = ServiceHolder.KnowledgeBaseService;
                KnowledgeBaseResult[] items = service.GetKnowledgeBaseItemsByFolder(ContextHolder.GetCurrentUserContext(), folderId);
                ViewBag.componentId = componentId;
                return View("~/Areas/HtmlPage/Views/Page/_KnowledgeBasePartContentView.cshtml", items);
            }
            else
            {
                return Content("");
            }
        }
        /// <summary>
        /// Searches knowledge base items, optionally limited to one folder, and renders them with
        /// the same partial view as UpdateKnowledgeBasePart. The folder id is passed on through
        /// ViewData.
        /// </summary>
        public ActionResult SearchKnowledeBaseItemsByType(string searchString, string kbType, string postedAfter, string postedBefore, string postedBy,string folderId)
        {
            try
            {
               
                // An empty array means no type filter. kbType is a comma separated list, so "a,b"
                // becomes two entries.
                string[] kbTypes = new string[] { };
                // The date bounds are parsed with the user's own culture, so the same text can
                // give different dates for users with different settings. An empty bound stays
                // null.
                DateTimeFormatInfo culture = Helpers.UserSpecificCache.GetUserCulture().DateTimeFormat;
                DateTime? from = string.IsNullOrEmpty(postedAfter) ? null : Convert.ToDateTime(postedAfter, culture);
                DateTime? to = string.IsNullOrEmpty(postedBefore) ? null : Convert.ToDateTime(postedBefore, culture);
                if (!string.IsNullOrEmpty(kbType))
                {
                    kbTypes = kbType.Split(',');
                }
                    var userContext = ContextHolder.GetCurrentUserContext();
                    KnowledgeBaseServiceClient service = ServiceHolder.KnowledgeBaseService;
                    KnowledgeBaseResult[] items = service.SearchKnowledeBaseItemsByType(userContext, searchString, postedBy, kbTypes, from, to, folderId);
                    ViewData["FolderID"] = folderId;
                    return View("~/Areas/HtmlPage/Views/Page/_KnowledgeBasePartContentView.cshtml", items);
                
            }
            catch (Exception)
            {
                // Any exception, including a date the culture cannot parse, makes the action
                // return null instead of a view.
                return null;
            }
        }
        /// <summary>
        /// Renders the given custom actions. componentId is passed to the view through ViewData.
        /// </summary>
        public ActionResult GetCustomActions(CustomAction[] actions, string componentId)
        {
            ViewData["componentId"] = componentId;
            return View("~/Areas/HtmlPage/Views/Page/CustomActionsView.cshtml", actions);
        }

        /// <summary>
        /// Builds the action menu for any entity. It is limited to the DesignHere and Execute
        /// action types, and the view shows a description.
        /// </summary>
        public ActionResult GetActionsOfAnyEntity(string editingId, string instanceId, string typeName)
        {
            EntityDescriptionAndActions act = new EntityDescriptionAndActions() { Actions = ServiceHolder.FolderService.GetActionsForAnyEntity(ContextHolder.GetCurrentUserContext(), new[] { EntityActionType.DesignHere, EntityActionType.Execute }, typeName, editingId) };
            ViewData["ActionEntityID"] = editingId;
            ViewData["ReportInsatnceID"] = instanceId;
            ViewData["ShowDescription"] = true;
            ViewData["MenuType"] = "designerGroupItem";
            // Guid.ToString() gives the hyphenated form with no braces, so removing the hyphens
            // leaves 32 hex characters. Each rendered menu gets its own id.
            ViewData["MenuInstanceId"] = Guid.NewGuid().ToString().Replace("{", "").Replace("}", "").Replace("-", "");
            ViewData["EntityTypeName"] = typeName;
            return View("~/Areas/HtmlPage/Views/Page/_ActionsAndDescription.cshtml", act);
        }

        /// <summary>
        /// Builds an editable form for a "notify me" subscription in a folder. If notificationId is
        /// given, the form is filled from that existing notification. Otherwise it starts as a new,
        /// enabled one.
        /// </summary>
        public ActionResult EditNotificationToMe(string folderID, string editingContextId, string[] excludeNotificationTypes, string notificationId = null)
        {
            var allNotificationTypes = ServiceHolder.NotificationService.GetNotificationTypes(ContextHolder.GetCurrentUserContext()).Select(type => type.EntityName).ToArray();
            // The types offered are all notification type entity names minus the excluded ones. A
            // null exclude list is treated as empty, so every type is offered.
            var availableTypes = allNotificationTypes.Except(excludeNotificationTypes ?? new string[]{}).ToArray() ?? new string[]{};
            NotifyToMeData data = new NotifyToMeData(folderID) {AvailableTypes = availableTypes, InFolderID = folderID};
            if (!string.IsNullOrEmpty(notificationId))
            {
                var notification = ServiceHolder.NotificationService.GetNotification(ContextHolder.GetCurrentUserContext(), notificationId);
                data.Enabled = notification.Enabled;
                data.NotificationID = notification.NotificationID;
                data.NotificationTypeName = notification.NotificationTypeName;
                data.NotificationModes = notification.NotificationModes;
            }
            else
            {
                data.Enabled = true;
            }

            // The data object is wrapped for property-grid editing. The save handler must be
            // attached here, because the edit completes in a later request through the registered
            // context id.
            var notificationReflectionContextProvider = new ReflectionContextProvider(data);
            notificationReflectionContextProvider.AfterEditComplete += notificationReflectionContextProvider_AfterEditComplete;
            // The returned id is what the view posts back with. It identifies this provider and
            // its NotifyToMeData target.
            string folderContextID = DynamicObjectContextProvider.RegisterProviderContext(notificationReflectionContextProvider);
            var nodes = Mvc.Host.Models.Helpers.GetDynamicObjectNodes(notificationReflectionContextProvider, new string[0]);
            ContextProviderNodeModel contextNode = new ContextProviderNodeModel(){ContextProviderNode = nodes, EditingContextID = folderContextID};
            ViewBag.IsDynamicObject = true;
            ViewBag.IContextProvider = notificationReflectionContextProvider;
            
            return PartialView("~/Areas/HtmlPage/Views/Page/EditNotificationToMe.cshtml",contextNode);  
        }

        /// <summary>
        /// Runs when the property-grid edit ends. It acts only on a Save result whose sender wraps
        /// a NotifyToMeData.
        /// </summary>
        void notificationReflectionContextProvider_AfterEditComplete(IContextProvider sender, ContextProviderEditCompleteEventArgs args)
        {
            if (args.Result == EditCompleteType.Save)
            {
                ReflectionContextProvider folderReflectionContextProvider = sender as ReflectionContextProvider;
                if (folderReflectionContextProvider != null)
                {
                    NotifyToMeData data = folderReflectionContextProvider.Target as NotifyToMeData;
                    Notification note = new Notification();
                    if (data != null)
                    {
                        // If the data has a NotificationID, the stored notification is reloaded
                        // and updated through AddNotification. Its folder is left as it is. If the
                        // reload returns null, nothing is saved.
                        if (!string.IsNullOrEmpty(data.NotificationID))
                        {
                            note = ServiceHolder.NotificationService.GetNotification(ContextHolder.GetCurrentUserContext(), data.NotificationID);
                            if (note != null)
                            {
                                note.NotificationModes = data.NotificationModes;
                                note.NotificationTypeName = data.NotificationTypeName;
                                note.Enabled = data.Enabled;
                                ServiceHolder.NotificationService.AddNotification(ContextHolder.GetCurrentUserContext(), note);
                            }
                        }
                        else
                        {
                            // A new notification also takes the folder from the edit data and is
                            // stored with SaveNotificationToMe.
                            note.NotificationModes = data.NotificationModes;
                            note.NotificationTypeName = data.NotificationTypeName;
                            note.Enabled = data.Enabled;
                            note.EntityFolderID = data.InFolderID;
                            ServiceHolder.NotificationService.SaveNotificationToMe(ContextHolder.GetCurrentUserContext(),
                                note);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns the FileData stored in the session under strFileName as a binary attachment. Its
        /// contents are already in memory. It returns null if nothing is stored under that name.
        /// </summary>
        public FileContentResult SingleFileDownloadFileData(string strFileName)
        {
            var fileData = (TorveNor.Data.DataTypes.FileData)FileHolder.GetFromSession(strFileName);
            if (fileData != null)
            {
                byte[] bytes = fileData.Contents;
                return File(bytes, "application/octet-stream", fileData.FileName);
            }
            return null;
        }

        /// <summary>
        /// Downloads a FileReference stored in the session by asking the file reference service for
        /// it chunk by chunk, then returns the joined bytes as an attachment.
        /// </summary>
        public FileContentResult SingleFileDownloadReference(string strFileName)
        {
            FileReferenceServiceClient fileReferenceService = new FileReferenceServiceClient();
            var fileData = (FileReference)FileHolder.GetFromSession(strFileName);
            if (fileData != null)
            {
                // maxSize is the chunk length, capped at the file size. For example, Size 120000
                // gives calls at offsets 0, 50000 and 100000 with lengths 50000, 50000 and 20000.
                // Size 30000 gives one call of 30000. Size 0 gives no call and an empty file.
                int maxSize = 50000;
                int currentPosition = 0;
                int remainingSize = fileData.Size;
                if (maxSize > fileData.Size)
                {
                    maxSize = fileData.Size;
                }
                List<byte> bytes = new List<byte>();
                for (int i = currentPosition; i < fileData.Size; i += maxSize)
                {
                    // The last chunk is cut down to what remains, so no request reaches past Size.
                    if (remainingSize < maxSize)
                    {
                        maxSize = remainingSize;
                    }
                    var data = fileReferenceService.GetData(ContextHolder.GetCurrentUserContext(), fileData, i, maxSize);
                    // A null chunk adds no bytes, and the loop goes on to the next offset.
                    if (data != null)
                    {
                        bytes.AddRange(data.Contents);
                    }
                    remainingSize -= maxSize;   
                }
                return File(bytes.ToArray(), "application/octet-stream", fileData.FileName);
            }
            return null;
        }

        /// <summary>
        /// Does the same as SingleFileDownloadFileData: it returns the session-held FileData
        /// contents as an attachment, or null.
        /// </summary>
        public FileContentResult MultiFileDownloadFileData(string strFileName)
        {
            var fileData = (TorveNor.Data.DataTypes.FileData)FileHolder.GetFromSession(strFileName);
            if (fileData != null)
            {
                byte[] bytes = fileData.Contents;
                return File(bytes, "application/octet-stream", fileData.FileName);
            }
            return null;
        }

        /// <summary>
        /// Does the same chunked download as SingleFileDownloadReference, but returns null early
        /// when no reference is stored under the name.
        /// </summary>
        public FileContentResult MultiFileDownloadReference(string strFileName)
        {
            FileReferenceServiceClient fileReferenceService = new FileReferenceServiceClient();
            var fileData = (FileReference)FileHolder.GetFromSession(strFileName);
            if (fileData == null)
            {
                return null;
            }
            // The chunk arithmetic matches SingleFileDownloadReference: chunks of 50000 bytes,
            // capped at the file size, with the last chunk cut down to the remainder.
            int maxSize = 50000;
            int currentPosition = 0;
            int remainingSize = fileData.Size;
            if (maxSize > fileData.Size)
            {
                maxSize = fileData.Size;
            }
            List<byte> bytes = new List<byte>();
            for (int i = currentPosition; i < fileData.Size; i += maxSize)
            {
                if (remainingSize < maxSize)
                {
                    maxSize = remainingSize;
                }
                var data = fileReferenceService.GetData(ContextHolder.GetCurrentUserContext(), fileData, i, maxSize);
                if (data != null)
                {
                    bytes.AddRange(data.Contents);
                }
                remainingSize -= maxSize;
            }
            return File(bytes.ToArray(), "application/octet-stream", fileData.FileName);
        }
        /// <summary>
        /// Returns the entities with the given tag as one string grouped by short type name. Each
        /// entity is "ShortTypeName,EntityName,Id,TypeName". Entries in a group are joined by '#',
        /// and '$' comes before the first entry of each new group.
        /// </summary>
        public string GetTaggedEntities(string strTagName)
        {
            FolderServiceClient folderServiceClient = ServiceHolder.FolderService;
            string strDisplayList = string.Empty;
            EntityHeaderData[] arrEntityData = folderServiceClient.GetTaggedEntities(ContextHolder.GetCurrentUserContext(), strTagName);
            string strTempDataType = string.Empty;
            string strFirstDataType = string.Empty;
            string[] arrOriginalCopy = new string[arrEntityData.Length];
            string[] arrSorted = new string[arrEntityData.Length];
            int intTemp = 0;
            int intCountIgnored = 0;
            foreach (EntityHeaderData data in arrEntityData)
            {
                // Each entity becomes one comma joined record, in service order. The later steps
                // read its fields back by splitting on commas.
                arrOriginalCopy[intTemp] = data.ShortTypeName + "," + data.EntityName + ',' + data.Id + ',' + data.TypeName;
                intTemp++;
            }
            intTemp = 0;
            // Each pass takes the type of the first record not yet used. It moves every record of
            // that type into arrSorted in their original order and blanks them with "". For
            // example, types A, B, A give A, A, B. The loop ends once all records are placed.
            while (intCountIgnored != 1 && intTemp < arrOriginalCopy.Length)
            {
                for (int index = 0; index < arrOriginalCopy.Length; index++)
                {
                    if (arrOriginalCopy[index] != "")
                    {
                        if (strFirstDataType.Equals(string.Empty))
                        {
                            strFirstDataType = arrOriginalCopy[index].Split(',')[0];
                        }
                        if (strFirstDataType.Equals(arrOriginalCopy[index].Split(',')[0]))
                        {
                            arrSorted[intTemp] = arrOriginalCopy[index].Split(',')[0] + ',' + arrOriginalCopy[index].Split(',')[1] + ',' + arrOriginalCopy[index].Split(',')[2] + ',' + arrOriginalCopy[index].Split(',')[3];
                            if (intTemp == arrOriginalCopy.Length - 1)
                            {
                                intCountIgnored = 1;
                            }
                            arrOriginalCopy[index] = "";
                            intTemp++;
                        }
                    }
                }
                // The type is reset so the next pass picks up the first remaining record's type.
                strFirstDataType = string.Empty;
            }
            // Joins the grouped records. For types A, A, B the result is "A,..#A,..$B,..". No
            // input gives an empty string.
            foreach (string strData in arrSorted)
            {
                if (strTempDataType.Equals(string.Empty))
                {
                    strTempDataType = strData.Split(',')[0];
                }
                if (strTempDataType.Equals(strData.Split(',')[0]))
                {
                    if (strDisplayList == string.Empty)
                    {
                        strDisplayList = strDisplayList + strData.Split(',')[0] + "," + strData.Split(',')[1] + "," + strData.Split(',')[2] + "," + strData.Split(',')[3];
                    }
                    else
                    {
                        strDisplayList = strDisplayList + '#' + strData.Split(',')[0] + "," + strData.Split(',')[1] + "," + strData.Split(',')[2] + "," + strData.Split(',')[3];
                    }
                }
                else
                {
                    strTempDataType = strData.Split(',')[0];
                    strDisplayList = strDisplayList + '$' + strData.Split(',')[0] + "," + strData.Split(',')[1] + "," + strData.Split(',')[2] + "," + strData.Split(',')[3];
                }
            }
            return strDisplayList;
        }

        /// <summary>
        /// strName is expected as "first,second". Both parts must be non-empty before
        /// LoadReportRawData is called with them. The result is one "value,EntityID,EntityTypeName"
        /// item per report row, joined by '#'.
        /// </summary>
        public string GetResourceViewerData(string strName)
        {
            string strDisplayList = string.Empty;
            ReportRow[] arrRows = null;
            ReportViewServiceClient reportViewServiceClient = ServiceHolder.ReportViewService;
            if (!string.IsNullOrEmpty(strName.Split(',')[1]) && !string.IsNullOrEmpty(strName.Split(',')[0]))
            {
                var reportData = reportViewServiceClient.LoadReportRawData(ContextHolder.GetCurrentUserContext(), strName.Split(',')[0], strName.Split(',')[1]);
                if (reportData != null)
                {
                    arrRows = reportData.Rows;
                }
            }
            // When the report is skipped, has no data or has no rows, the result is an empty
            // string.
            if (arrRows == null)
            {
                return strDisplayList;
            }
            foreach (ReportRow row in arrRows)
            {
                if (strDisplayList.Equals(string.Empty))
                {
                    // The value is the third cell's output value. The id and type come from the
                    // row's first entity action, so each row needs at least three cells and one
                    // action.
                    strDisplayList = strDisplayList + Convert.ToString(row.Data[2].OutputValue) + ',' + row.EntityActions[0].EntityID + ',' + row.EntityActions[0].EntityTypeName;
                }
                else
                {
                    strDisplayList = strDisplayList + '#' + Convert.ToString(row.Data[2].OutputValue) + ',' + row.EntityActions[0].EntityID + ',' + row.EntityActions[0].EntityTypeName;
                }
            }
            return strDisplayList;
        }

        /// <summary>
        /// Returns the stored image bytes with the image/jpeg content type, whatever format they
        /// are in. It returns null when the service gives no bytes.
        /// </summary>
        public FileContentResult ImageFolderGetImg(string ImageId)
        {
            TorveNor.ServiceLayer.Services.Image.ImageServiceClient imageserviceClient = new TorveNor.ServiceLayer.Services.Image.ImageServiceClient();
            Byte[] bytImage = imageserviceClient.GetStoredImageById(ContextHolder.GetCurrentUserContext(), ImageId);
            if (bytImage != null)
            {
                return new FileContentResult(bytImage, "image/jpeg");
            }
            return null;
        }
        /// <summary>
        /// Packs the report, instance, folder and report context ids and the matrix flag into the
        /// view model. The output mode and drill flag go to the print window view through ViewBag.
        /// </summary>
        public ActionResult GetPrintReportWindow(string reportId, string outputMode, string instanceId, string folderId, string reportContextId, bool isDrill=false, bool isMatrixPart=false)
        {
            PrintIdModel idModel = new PrintIdModel();
            idModel.ReportContextId = reportContextId;
            idModel.ReportId = reportId;
            idModel.InstanceId = instanceId;
            idModel.FolderId = folderId;
            idModel.IsMatrixPart = isMatrixPart;
            ViewBag.OutputMode = outputMode;
            ViewBag.IsDrill = isDrill;
            return View("~/Areas/HtmlPage/Views/Page/_PrintReportWindow.cshtml", idModel);
        }
   }
	 }
