/*
 * The controller serves page parts from a control data cache keyed by string ids. Matrix and
 * service catalog views read cached models and fall back to empty content or a catalog service
 * call. Several actions remove entries from that cache by key. It also saves scratch-pad comments
 * to a folder and opens context-provider editors in the property grid. EditRuleInput registers an
 * editor first to get the editing context id that GetContextProviderNodeModel then snapshots.
 */
namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Dynamic;
    using System.Linq;
    using System.Threading;
    using System.Web;
    using System.Web.Mvc;
    using System.Xml.Linq;
    using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
    using ZalvoVia.Mvc.Host.Controllers;
    using ZalvoVia.Mvc.Host.Helpers;
    using ZalvoVia.Mvc.Host.Models;
    using ZalvoVia.Mvc.Host.Models.Home;
    using ZalvoVia.Mvc.Host.Models.PropertyGrid;
    using ZalvoVia.Security;
    using TorveNor;
    using TorveNor.Data.ORMapper;
    using TorveNor.Design.Properties;
    using TorveNor.Design.Report;
    using TorveNor.Design.Report.Service.Comunication;
    using TorveNor.ServiceLayer.Services.Comment;
    using TorveNor.ServiceLayer.Services.ContextData;
    using TorveNor.ServiceLayer.Services.Folder;
    using TorveNor.ServiceLayer.Services.ServiceCatalog;
    using TorveNor.ServiceLayer.Utilities;
    using TorveNor.Utilities;

    public partial class PageController : DecisionsController
    {
        #region Private Members

        /// <summary>
        /// Static, so one dictionary is shared by every controller instance and every request.
        /// </summary>
        private static Dictionary<string, string> registeredView = new Dictionary<string, string>();
        #endregion Private Members

        /// <summary>
        /// The available views.
        /// </summary>
        internal static Dictionary<string, string> availableViews = new Dictionary<string, string>();

        /// <summary>
        /// The view is built only from the cache entry stored under reportConetxtID, which must
        /// hold a MatrixOutputHost.
        /// </summary>
        public ActionResult RenderMatrixPartView(string componentId, string instanceIdForReportHeader, string reportConetxtID, string reportId, string folderId)
        {
            ControlDataModel cachedView = ControlDataCache.GetControlData(reportConetxtID);

            // The type check covers both a missing entry and an entry holding another model type;
            // either way the caller gets empty content instead of a view.
            if (cachedView != null && cachedView.Model is MatrixOutputHost)
            {
                MatrixOutputHost matrixOutputHost = (MatrixOutputHost)cachedView.Model;
                // An ExpandoObject lets the Razor view read these members by name without a
                // dedicated model class.
                dynamic model = new ExpandoObject();
                model.ReportId = matrixOutputHost.ReportContextInfo.ReportId;
                model.FolderId = cachedView.FolderId;
                model.matrix = matrixOutputHost.MatrixPart;
                model.output = matrixOutputHost.ReportContextInfo.ReportViewContext.MatrixOutput;
                model.instanceIdForReportHeader = instanceIdForReportHeader;
                model.componentId = componentId;
                // The context id comes from the host's view context, not from the lookup argument.
                model.reportContextId = matrixOutputHost.ReportContextInfo.ReportViewContext.ContextId;
                return View("~/Areas/HtmlPage/Views/Page/_MatrixPartView.cshtml", model);
            }
            else
            {
                return Content("");
            }
        }
        /// <summary>
        /// Once the entry is removed, RenderMatrixPartView with the same id returns empty content
        /// until the cache is filled again.
        /// </summary>
        public void ClearReportViewerPartCache(ReportIdModel model)
        {
            ControlDataCache.Remove(model.ReportContextId);
        }
        /// <summary>
        /// Intersection data and control data are both cached under the report context id, so both
        /// are removed with that one key.
        /// </summary>
        public void ClearServerMatrixData(string reportContextId, string compomentId)
        {
            IntersectionDataHelper.Remove(reportContextId);
            ControlDataCache.Remove(reportContextId);
        }
        /// <summary>
        /// The component id is also the key that ShowServiceCatalogDescription reads, so removing
        /// it sends later calls to the catalog service.
        /// </summary>
        public void ClearServiceCatalogCache(string compomentId)
        {
            ControlDataCache.Remove(compomentId);
        }
        public void ClearFolderTimeLinePartCache(string folderTimeLineKey)
        {
            ControlDataCache.Remove(folderTimeLineKey);
        }
        /// <summary>
        /// The cache is used only when the entry for componentID is a dictionary of catalog item
        /// arrays and contains folderID; otherwise the item is loaded from the service.
        /// </summary>
        public ActionResult ShowServiceCatalogDescription(string componentID, string folderID, string serviceCatalogItemID)
        {
            // Get page from cache
            ControlDataModel mode = ControlDataCache.GetControlData(componentID);
            object page = null;
            if (mode != null)
            {
                // convert to Service catalog cache 
                Dictionary<string, ServiceCatalogItem[]> cacheServicePages =
                    mode.Model as Dictionary<string, ServiceCatalogItem[]>;

                // check  whether the current Dictionary containsKey with foldder id , if available get 
                if (cacheServicePages != null && cacheServicePages.ContainsKey(folderID))
                {
                    ServiceCatalogItem[] servicePages = cacheServicePages[folderID];
                    // If the folder is cached but no item has this id, the view receives a null
                    // model and the service is not asked.
                    page = servicePages.FirstOrDefault(s => s.ID == serviceCatalogItemID);
                    return View("_ServiceCatalogDescriptionView", page);
                }
            }

            // Load page from service
            TorveNor.ServiceLayer.Services.ServiceCatalog.ServiceCatalogServiceClient serviceCatalogVersionService =
                new TorveNor.ServiceLayer.Services.ServiceCatalog.ServiceCatalogServiceClient();
            // A new service client is created on every call that misses the cache.
            page = serviceCatalogVersionService.GetByID(ContextHolder.GetCurrentUserContext(), serviceCatalogItemID);
            return View("_ServiceCatalogDescriptionView", page);

        }

        public JsonResult CreateCommentAndSaveData(string commentId, string commentDescription, string folderId)
        {
            try
            {
                Comment cm = new Comment();
                cm.CommentId = commentId;
                // The description arrives URL-encoded and is decoded before it is stored; the
                // comment name is always "ScratchPad".
                cm.CommentDescription = HttpUtility.UrlDecode(commentDescription);
                cm.CommentName = "ScratchPad";
                cm.Type = CommentType.NormalComment;
                //Add comment to the Folder
                ServiceHolder.CommentService.AddComment(ContextHolder.GetCurrentUserContext(), folderId, cm);
                // The comment returned is the one built here, carrying the caller's commentId.
                return Json(cm);
            }
            catch (Exception)
            {
                // Any exception, including one from the comment service, becomes a JSON empty
                // string instead of an error status, so callers must check for it.
                return Json("");
            }

        }

        /// <summary>
        /// The id passed in must already be an editing context id, such as the one EditRuleInput
        /// registers.
        /// </summary>
        public ActionResult SetupContextBuilder(string editingContextId)
        {
            ContextProviderNodeModel model = GetContextProviderNodeModel(editingContextId);
            ViewBag.IsDynamicObject = true;
            return PartialView("~/Views/Action/PropertyGrid/PropertyGridView.cshtml", model);
        }

        private ContextProviderNodeModel GetContextProviderNodeModel(string editingContextId)
        {
            AbstractUserContext context = ContextHolder.GetCurrentUserContext();
            // The snapshot is taken for the current user's context, and the model keeps the
            // editing id alongside the node.
            ContextProviderNode node = ServiceHolder.ContextProviderService.GetSnapshot(context, editingContextId);
            return new ContextProviderNodeModel { EditingContextID = editingContextId, ContextProviderNode = node };
        }


        public ActionResult EditRuleInput(string contextId)
        {
            var context = ContextHolder.GetCurrentUserContext();
            // RegisterEditor turns the rule's context id into a new editing context id, and the
            // node snapshot is taken against that new id.
            string editingContextId = ServiceHolder.ContextProviderService.RegisterEditor(context, contextId);
            ContextProviderNodeModel node = GetContextProviderNodeModel(editingContextId);
            ViewBag.IsDynamicObject = true;
            EditRuleInputModel model = new EditRuleInputModel { ContextId = contextId, NodeModel = node };
            return View(model);
        }

        /// <summary>
        /// The row collection comparer.
        /// </summary>
        internal class RowCollectionComparer : IComparer
        {
            #region Private Fields

            /// <summary>
            /// The fields collection.
            /// </summary>
            private Dictionary<string, string> fieldsCollection;
            #endregion Private Fields

            #region Constructors and Destructors

            /// <summary>
            /// Initializes a new instance of the <see cref="RowCollectionComparer"/> class.
            /// </summary>
            /// <param name="direction">The direction.</param>
            /// <param name="sortOnField">The sort on field.</param>
            public RowCollectionComparer(string direction, string sortOnField)
            {
                // A sort spec such as "Name@asc,Date@desc" becomes a map of field to direction;
                // empty segments from stray commas are dropped.
                this.fieldsCollection = new Dictionary<string, string>();
                var selectedFields = sortOnField.Split(
                    new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var field in selectedFields)
                {
                    if (field.EndsWith("@asc"))
                    {
                        this.fieldsCollection[field.Replace("@asc", string.Empty)] = "asc";
                    }
                    else
                    {
                        // A field without "@asc" is treated as descending, so a bare "Name" sorts
                        // descending; a repeated field keeps the last direction given.
                        this.fieldsCollection[field.Replace("@desc", string.Empty)] = "desc";
                    }
                }
            }
            #endregion Constructors and Destructors

            #region Public Methods and Operators

            /// <summary>
            /// The compare.
            /// </summary>
            /// <param name="x">The x.</param>
            /// <param name="y">The y.</param>
            /// <returns>
            /// The <see cref="int"/>.
            /// </returns>
            public int Compare(object x, object y)
            {
                // Fields are tried in the dictionary's enumeration order, and the first field that
                // differs decides the result.
                foreach (KeyValuePair<string, string> compareOn in this.fieldsCollection)
                {
                    int result = -1;
                    // Each row must be a Dictionary<string, object> holding every sort field; a
                    // missing key makes the indexer throw, and a row of another type makes the
                    // lookup fail.
                    var fieldDataX = (x as Dictionary<string, object>)[compareOn.Key];
                    var fieldDataY = (y as Dictionary<string, object>)[compareOn.Key];
                    // When both values are null, the rows tie on this field and the next field is
                    // compared.
                    if ((fieldDataX == null) && (fieldDataY == null))
                    {
                        continue;
                    }

                    // A null value sorts after any non-null value in either direction: null
                    // against 5 returns 1, and 5 against null returns -1.
                    if (fieldDataX == null)
                    {
                        return 1;
                    }

                    if (fieldDataY == null)
                    {
                        return -1;
                    }

                    if (compareOn.Value == "asc")
                    {
                        // The comparison follows the current thread's culture, so strings sort by
                        // that culture's rules.
                        result = new Comparer(Thread.CurrentThread.CurrentCulture).Compare(fieldDataX, fieldDataY);
                    }
                    else
                    {
                        // Descending order swaps the operands rather than negating, so comparing 3
                        // with 7 gives a positive result.
                        result = new Comparer(Thread.CurrentThread.CurrentCulture).Compare(fieldDataY, fieldDataX);
                    }

                    if (result != 0)
                    {
                        return result;
                    }
                }

                // Zero is returned when every field ties, and also when the spec produced no
                // fields.
                return 0;
            }

            #endregion
        }
    }
}
