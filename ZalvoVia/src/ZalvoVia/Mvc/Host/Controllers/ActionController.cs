/*
 * Serves the MVC views that run actions on entities and refresh property grid nodes. RunAction and
 * RunGroupAction decode their ids, build an MvcExecuteActionModel and pick a partial view by
 * convention, falling back to a shared unknown-handler view when none is found. IsViewAvailable
 * settles that choice on disk and remembers each answer in the isViewAvailable cache. The property
 * grid methods read and write editing context data through the context provider service, and
 * GetDefaultAction narrows an entity's action headers to the one marked as the default grid
 * action.
 */
using ZalvoVia.Mvc.Host.Models;
using ZalvoVia.Mvc.Host.Models.Folder;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using System.Collections.Generic;
using System.Linq;
using TorveNor.Design.ConfigurationStorage.Attributes;
using System;
using System.Web;
using System.Web.Mvc;
using ZalvoVia.Mvc.Host.Tree;
using System.IO;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Services.Theme;
using System.Web.Script.Serialization;
using ZalvoVia.Mvc.Host.Helpers;
using TorveNor.ServiceLayer;
using TorveNor.Data.ORMapper;
using ZalvoVia.Security;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.Properties;

namespace ZalvoVia.Mvc.Host.Controllers
{
    /// <summary>
    /// This class handles MVC views for Actions in general, starting with the RunAction web method that
    /// looks up the action handler by convention.  Subclasses can provide their own implementation of the ActionView by naming
    /// it <typename>Handler.cshtml, e.g. FolderOverviewActionHandler.cshtml.  If no handler is found, a default is used.
    /// </summary>
    public partial class ActionController : DecisionsController
    {
        private const string NAMED_SESSION_VALUE_PREFIX = "NS-";
        public const string ERROR_KEY = "Error";

        /// <summary>
        /// Sets the value of a single OutputData. An editor ID is required to move the Data to the correct location.
        /// </summary>
        /// <param name="editingContextId">The Editing Cotext id of this step data.</param>
        /// <param name="path">The path to the data set in this Editing Context.</param>
        /// <param name="outputValue">The new value.</param>
        public static void SetValue(string editingContextId, string path, object outputValue)
        {
            // The path arrives comma separated, so "Order,Lines" becomes the segments
            // ["Order","Lines"] inside the editing context; the value is always sent wrapped in a
            // DataPair named "value".
            string[] pathToOutput = path.Split(',');
            DataPair newValue = new DataPair("value", outputValue);

            ServiceHolder.ContextProviderService.SetValue(ContextHolder.GetCurrentUserContext(), editingContextId, pathToOutput, newValue);
        }
        
        public ActionResult RunActionMobile(ActionDetailsModel model)
        {
            // Without a model or its ParamsPair there is nothing to run, so the user is sent to
            // the home page instead of an error.
            if (model == null || model.ParamsPair == null)
            {
                return this.RedirectToAction("Index", "Home");
            }
            ViewBag.IsMobileRequest = isMobileRequest;
            // A null title becomes an empty string before decoding.
            model.Title = HttpUtility.UrlDecode(model.Title ?? string.Empty);

            return this.PartialView(model);
        }
        public static bool IsViewAvailable(string viewName, ControllerContext controllerContext)
        {
            // Each view name is checked on disk only once; later calls return the cached answer.
            if (isViewAvailable.ContainsKey(viewName)) return isViewAvailable[viewName];
            
            // The name is stored as unavailable first and only flipped to true when a file is
            // found, so a failed lookup is also cached.
            isViewAvailable.Add(viewName, false);
            var physContentPath = controllerContext.HttpContext.Server.MapPath($"~/Views/Action/");
            // A name starting with "~/Views" is a full virtual path and is checked as one file;
            // any other name is searched as "<name>.cshtml" in every subfolder of ~/Views/Action.
            if (viewName.StartsWith("~/Views", StringComparison.OrdinalIgnoreCase))
            {
                physContentPath = controllerContext.HttpContext.Server.MapPath(viewName);
                if (System.IO.File.Exists(physContentPath))
                {
                    isViewAvailable[viewName] = true;
                }
            }
            else
            {
                var directories = Directory.GetFiles(physContentPath, $"{viewName}.cshtml", System.IO.SearchOption.AllDirectories);
                if (directories.Length > 0)
                {
                    isViewAvailable[viewName] = true;
                }
            }
            return isViewAvailable[viewName];
        }
        
        public ActionResult RunAction(string actionUniqueId, string entityId, string folderId = null, string navigationBehavior = "Default")
        {
            actionUniqueId = HttpUtility.UrlDecode(actionUniqueId);
            entityId = HttpUtility.UrlDecode(entityId);
            // The checks run after decoding, so an id that decodes to an empty string is rejected
            // as well.
            if (string.IsNullOrEmpty(actionUniqueId)) throw new ArgumentNullException("actionUniqueId");
            if (string.IsNullOrEmpty(entityId)) throw new ArgumentNullException("entityId");

            MvcExecuteActionModel executeModel = new MvcExecuteActionModel(actionUniqueId, entityId);
            executeModel.FolderId = folderId;

            // A handler name set on the action type wins; otherwise the view name is the type name
            // plus "Handler", so a FolderOverviewAction with no handler name renders
            // FolderOverviewActionHandler.
            string finalRunActionID = (executeModel.BaseActionType.MvcActionHandler != null && !string.IsNullOrEmpty(executeModel.BaseActionType.MvcActionHandler.HandlerName)) ? executeModel.BaseActionType.MvcActionHandler.HandlerName : string.Format("{0}Handler", executeModel.BaseActionType.GetType().Name);

            ViewBag.EntityID = entityId;
            ViewBag.NavigationBehavior = navigationBehavior;
            // Only the third "|"-separated segment of the id reaches the view; an id with fewer
            // than three segments throws here.
            ViewBag.actionUniqueId = actionUniqueId.Split('|')[2];
            ViewBag.IsMobileRequest = isMobileRequest;
            
            if (IsViewAvailable(finalRunActionID, ControllerContext))
                return PartialView(finalRunActionID, executeModel);
            // Any action without a matching view still renders, through the shared fallback view,
            // with the same model.
            return PartialView("~/Views/Action/UnkownActionHandler.cshtml",executeModel);

        }

        public ActionResult RunGroupAction(string actionUniqueId, string entityId, string folderId, string navigationBehavior = "Default")
        {
            actionUniqueId = HttpUtility.UrlDecode(actionUniqueId);
            entityId = HttpUtility.UrlDecode(entityId);
            folderId = HttpUtility.UrlDecode(folderId);

            var serializer = new JavaScriptSerializer();
            // For a group action entityId holds a JSON array of EntityAction entries rather than a
            // single id.
            var entityActionInfo = serializer.Deserialize<EntityAction[]>(entityId);
            // Only the first entry's EntityId builds the model, so an empty array throws; the full
            // array is handed to the view and the model below.
            MvcExecuteActionModel executeModel = new MvcExecuteActionModel(actionUniqueId, entityActionInfo[0].EntityId);
            executeModel.FolderId = folderId;

            string finalRunActionID = (executeModel.BaseActionType.MvcActionHandler != null && !string.IsNullOrEmpty(executeModel.BaseActionType.MvcActionHandler.HandlerName)) ? executeModel.BaseActionType.MvcActionHandler.HandlerName : string.Format("{0}Handler", executeModel.BaseActionType.GetType().Name);

            ViewBag.EntityInfo = entityActionInfo;
            executeModel.EntityActionsInfo = entityActionInfo;

            ViewBag.NavigationBehavior = navigationBehavior;

            ViewBag.IsMobileRequest = isMobileRequest;
         
            if (IsViewAvailable(finalRunActionID, ControllerContext))
                return PartialView(finalRunActionID, executeModel);
            return PartialView("~/Views/Action/UnkownActionHandler.cshtml", executeModel);

        }
        public ActionResult RunActionsInNewWindow(string actionUniqueId, string entityId)
        {
            actionUniqueId = HttpUtility.UrlDecode(actionUniqueId);
            entityId = HttpUtility.UrlDecode(entityId);

            ViewBag.ActionUniqName = actionUniqueId;
            ViewBag.EntityId = entityId;
            // Unlike the other run methods this returns a full view, passing the decoded ids only
            // through ViewBag.
            return View("~/Views/Action/RunActionsInNewWindow.cshtml");
        }

        public ActionResult RefreshPropertyGridNode(string editorId, string pathString)
        {
            // Uses the same comma-separated path form as SetValue.
            string[] path = pathString.Split(',');
            ContextProviderNode node = null;

            try
            {
                node = ServiceHolder.ContextProviderService.GetPartialSnapshot(ContextHolder.GetCurrentUserContext(), editorId, path);
         
            }
            catch (Exception e)
            {
                // Any failure reading the snapshot yields an empty response instead of an error
                // page.
                return Content("");
            }

            ContextProviderNodeModel model = new ContextProviderNodeModel();

            model.EditingContextID = editorId;
            model.ContextProviderNode = node;
            model.Path = path;

            ViewBag.IsMobile = isMobileRequest;
            
            // Category nodes and property nodes get separate partial views built from the same
            // model.
            if (node.Node is ContextCategoryNode)
            {
                return PartialView("~/Views/Action/PropertyGrid/CategoryNodeView.cshtml", model);
            }
            else
            {
                return PartialView("~/Views/Action/PropertyGrid/PropertyNodeView.cshtml", model);
            }
        }
        
        public ActionResult GetDefaultAction(string entityId, string entityTypeName, bool filterByCategories = false, bool filterByName = false, string actionCategoriesToFilter = null, string actionNamesToFilter = null)
        {
            var userContext = ContextHolder.GetCurrentUserContext();
            var folderService = ServiceHolder.FolderService;

            entityId = HttpUtility.UrlDecode(entityId);
            entityTypeName = HttpUtility.UrlDecode(entityTypeName);
            
            // Only headers of the default action type and of RunData are fetched.
            EntityDescriptionAndActions descriptionAndActions = folderService.GetDescriptionAndActionsForAnyEntity(userContext, new[] { default(EntityActionType), EntityActionType.RunData }, entityTypeName, entityId);

            var serializer = new JavaScriptSerializer();

            // When category filtering is on, a header stays only if at least one of its categories
            // is in the list; with categories ["Edit"], a header tagged "Edit" and "View" stays
            // and one with no categories goes. If no categories are given, every header is
            // removed.
            if (filterByCategories)
            {
                var categories = (string[])null;
                if (actionCategoriesToFilter != null) categories = serializer.Deserialize<string[]>(actionCategoriesToFilter);

                var categoriesToFilter = new List<string>();
                if (categories != null && categories.Length > 0) categoriesToFilter.AddRange(categories);

                descriptionAndActions.ActionHeaders = (descriptionAndActions.ActionHeaders ?? new ActionHeader[] { }).Where(aa => aa.Categories != null && aa.Categories.Any(cat => categoriesToFilter.Contains(cat))).ToArray();
            }

            // The name filter runs after the category filter, so with both on a header must pass
            // both; with no names given, no header remains.
            if (filterByName)
            {
                var names = (string[])null;
                if (actionNamesToFilter != null) names = serializer.Deserialize<string[]>(actionNamesToFilter);

                var namesToFilter = new List<string>();
                if (names != null && names.Length > 0) namesToFilter.AddRange(names);
                descriptionAndActions.ActionHeaders = (descriptionAndActions.ActionHeaders ?? new ActionHeader[] { }).Where(aa => namesToFilter.Contains(aa.Name)).ToArray();
            }

            // The first header flagged IsDefaultGridAction wins, so order from the folder service
            // decides between several flagged headers.
            var defaultActionHeader = (descriptionAndActions.ActionHeaders ?? new ActionHeader[] { })
                .FirstOrDefault(t => t.IsDefaultGridAction);
            
            if (defaultActionHeader == null)
            {
                // With no default header the action returns null rather than a JSON body.
                return null;
            }

            return Json(defaultActionHeader);
        }
    }
}
