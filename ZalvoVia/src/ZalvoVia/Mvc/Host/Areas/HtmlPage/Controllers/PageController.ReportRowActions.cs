/*
 * Builds the action menu and description shown for report rows and for multi-row selections. It
 * fetches the current user's entity actions from the folder service, filters them, and renders the
 * shared _ActionsAndDescription partial view, or returns JSON. The single-row view endpoint and
 * the mobile JSON endpoint both go through GetFilterdReportRowDescriptionAndAction, which applies
 * category narrowing, an inclusion predicate and device-specific filtering in that order.
 * GetAllReportRowDescriptionAndAction skips the first two steps and tolerates service failures.
 * GetGroupActions takes a JSON list of entity type/id pairs and labels each action with how many
 * selected entities it covers. Values reach the view only through named ViewData and ViewBag
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalvoVia.Mvc.Host.Controllers;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.Design;
using System.Web.Mvc;

using TorveNor.ServiceLayer;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;


using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Security;
using TorveNor.ServiceLayer.Utilities;
using System.Web.Script.Serialization;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
    public partial class PageController : DecisionsController
    {
        public ActionResult GetReportRowDescriptionAndAction(string instanceID, string actionEntityName, string actionEntityID, string folderId, bool previewShowActions = true, string menuInstanceId = null, bool ShowDescription = true,
            bool ignoreNavigateToParent = true, string menuType = null, bool getActionsOfSpecificCategory = false, string filterActionCategoryName = null, string displayViewType = null)
        {

            // When the caller gives no menu id, a new GUID is used with its hyphens stripped, so
            // "1b4e28ba-2fa1-11d2-883f-0016d3cca427" becomes "1b4e28ba2fa111d2883f0016d3cca427".
            if (string.IsNullOrWhiteSpace(menuInstanceId))
            {
                menuInstanceId = System.Guid.NewGuid().ToString();
                menuInstanceId = menuInstanceId.Replace("{", "").Replace("}", "").Replace("-", "");
            }

            // Without an entity id there is nothing to look up. A JSON message is returned instead
            // of the view, and it names the entity type when one was supplied.
            if (string.IsNullOrWhiteSpace(actionEntityID))
            {
                if (!string.IsNullOrWhiteSpace(actionEntityName))
                {
                    return Json(string.Format("Could not fetch entity [{0}]", actionEntityName), JsonRequestBehavior.AllowGet);
                }

                return Json("no actions provided", JsonRequestBehavior.AllowGet);
            }

            EntityDescriptionAndActions descriptionAndAction = this.GetFilterdReportRowDescriptionAndAction(actionEntityName, actionEntityID, folderId, ignoreNavigateToParent: true, getActionsOfSpecificCategory: getActionsOfSpecificCategory, filterActionCategoryName: filterActionCategoryName);
            // ViewBag.hasAction is true when any remaining header is flagged as the default grid
            // action.
            var defaultGridAction = descriptionAndAction.ActionHeaders.FirstOrDefault(t => t.IsDefaultGridAction);
            ViewBag.hasAction = defaultGridAction != null;
            // The view reads these ViewData keys by name, so a renamed key, including the spelling
            // "ReportInsatnceID", no longer reaches the view.
            ViewBag.previewShowAction = previewShowActions; ViewData["ActionEntityID"] = actionEntityID;
            ViewData["ReportInsatnceID"] = instanceID;
            ViewData["FolderID"] = folderId;
            ViewData["ShowDescription"] = ShowDescription;
            ViewData["MenuType"] = menuType;
            ViewData["MenuInstanceId"] = menuInstanceId;
            ViewData["EntityTypeName"] = actionEntityName;
            ViewData["displayViewType"] = displayViewType;
            return View("~/Areas/HtmlPage/Views/Page/_ActionsAndDescription.cshtml", descriptionAndAction);
        }

        /// <summary>
        /// Keeps only actions shown in preview that have a category containing the given text as a
        /// substring, sorted by name. For example, "Edit" matches both "Edit" and "Bulk Edit". It
        /// returns null rather than an empty array when the list is null or the category is empty.
        /// </summary>
        static ActionHeader[] FilterActionsOfGivenCategory(string actionCategory, IEnumerable<ActionHeader> filterActions)
        {
            if (filterActions != null && !string.IsNullOrEmpty(actionCategory))
                return filterActions.Where(s => s.IsShownInPreview && s.AppearsOnCategories.Any(c => c.Contains(actionCategory))).OrderBy(s => s.Name).ToArray();
            else
                return null;
        }

        public EntityDescriptionAndActions GetFilterdReportRowDescriptionAndAction(string actionEntityName, string actionEntityID, string folderId, bool ignoreNavigateToParent = true, bool getActionsOfSpecificCategory = false, string filterActionCategoryName = null)
        {
            AbstractUserContext userContext = ContextHolder.GetCurrentUserContext();
            var folderService = ServiceHolder.FolderService;
            // Both context entity actions and navigation actions are requested for the one entity.
            EntityDescriptionAndActions entityDescriptionActions = folderService.GetDescriptionAndActionsForAnyEntity(userContext, new[] { EntityActionType.ContextEntityAction, EntityActionType.NavigationAction }, actionEntityName, actionEntityID);

            // An action is kept if it shows a description on the report, can be run manually, or
            // has a group strategy other than NotGroupAction. An action with none of these is
            // dropped.
            Predicate<ActionHeader> includeitemspredicate = t => t.ShowDescriptiononReport || t.AllowManualExecution || t.GroupActionStrategyType != GroupActionStrategyType.NotGroupAction;

            // Category narrowing runs only when the flag is set and a category name is given.
            // Otherwise the full header list passes through unchanged.
            entityDescriptionActions.ActionHeaders = getActionsOfSpecificCategory && !string.IsNullOrEmpty(filterActionCategoryName)? FilterActionsOfGivenCategory(filterActionCategoryName, entityDescriptionActions.ActionHeaders) : entityDescriptionActions.ActionHeaders;
            entityDescriptionActions.ActionHeaders = entityDescriptionActions.ActionHeaders.Where(t => includeitemspredicate(t)).ToArray();


            // IsMobileRequest picks the final filter: FilterActionsMobile for mobile requests,
            // DoActionFiltering for all others.
            entityDescriptionActions.ActionHeaders = (IsMobileRequest) ? FilterActionsMobile(entityDescriptionActions.ActionHeaders) : DoActionFiltering(entityDescriptionActions.ActionHeaders);

            return entityDescriptionActions;
        }




        /// <summary>
        /// Returns the same filtered model as JSON, always without category narrowing.
        /// </summary>
        public ActionResult GetFilterdReportRowDescriptionAndActionForMobile(string actionEntityName, string actionEntityID, string folderId, bool ignoreNavigateToParent = true)
        {
            return Json(this.GetFilterdReportRowDescriptionAndAction(actionEntityName, actionEntityID, folderId, ignoreNavigateToParent: true, getActionsOfSpecificCategory: false, filterActionCategoryName: null), JsonRequestBehavior.AllowGet);
        }


        public ActionResult GetAllReportRowDescriptionAndAction(string instanceID, string actionEntityName, string actionEntityID, string menuInstanceId = null, bool ShowDescription = true,
            bool ignoreNavigateToParent = true, string menuType = null, bool previewShowActions = true)
        {
            if (string.IsNullOrWhiteSpace(menuInstanceId))
            {
                menuInstanceId = System.Guid.NewGuid().ToString();
                menuInstanceId = menuInstanceId.Replace("{", "").Replace("}", "").Replace("-", "");
            }

            // Unlike GetReportRowDescriptionAndAction, a missing id gives only the generic
            // message, even when an entity type is named.
            if (string.IsNullOrWhiteSpace(actionEntityID))
                return Json("no actions provided", JsonRequestBehavior.AllowGet);

            AbstractUserContext userContext = ContextHolder.GetCurrentUserContext();
            var folderService = ServiceHolder.FolderService;

            EntityDescriptionAndActions entityDescriptionActions = null;
            // Any exception from the service leaves the model null. The view is still rendered,
            // with a null model and no actions.
            try
            {
                entityDescriptionActions = folderService.GetDescriptionAndActionsForAnyEntity(userContext, new[] { EntityActionType.ContextEntityAction, EntityActionType.NavigationAction }, actionEntityName, actionEntityID);
            }
            catch (Exception)
            {
                //we don't want to cause any problems here.
            }

            // Only DoActionFiltering runs here. The inclusion predicate, category narrowing and
            // the mobile branch are not applied.
            if (entityDescriptionActions != null)
                entityDescriptionActions.ActionHeaders = DoActionFiltering(entityDescriptionActions.ActionHeaders);

            ViewBag.previewShowAction = previewShowActions;
                        
            ViewData["ActionEntityID"] = actionEntityID;
            ViewData["ReportInsatnceID"] = instanceID;
            ViewData["ShowDescription"] = ShowDescription;
            ViewData["MenuType"] = menuType;
            ViewData["MenuInstanceId"] = menuInstanceId;
            ViewData["EntityTypeName"] = actionEntityName;            
            return View("~/Areas/HtmlPage/Views/Page/_ActionsAndDescription.cshtml", entityDescriptionActions);
        }

        public ActionResult GetGroupActions(string entityTypeAndIds, string instanceId, string menuType = "groupActionsMenu")
        {

            AbstractUserContext userContext = ContextHolder.GetCurrentUserContext();
            var folderService = ServiceHolder.FolderService;
            var javaScriptSerializer = new JavaScriptSerializer();

            // entityTypeAndIds is a JSON array whose elements deserialize into EntityTypeAndId,
            // one per selected row.
            EntityTypeAndId[] inputs = javaScriptSerializer.Deserialize<EntityTypeAndId[]>(entityTypeAndIds);

            GroupAction[] actions = folderService.GetGroupActionsForEntities(userContext, new[] { EntityActionType.ContextEntityAction }, inputs);

            // Actions are bucketed by category, and the buckets are ordered by category name.
            var groups = actions.GroupBy(a => a.Action.Category).OrderBy(g => g.Key).Select(g => new
            {
                Category = g.Key,
                Actions = g
            });
            var numberOfEntitiesSelected = inputs.Length;
            
            List<BaseActionType> allActions = new List<BaseActionType>();            
            foreach (var groupOfAction in groups)
            {                
                // Within a category, actions are ordered by their Order value, with Name breaking
                // ties.
                var actionsInGroup = groupOfAction.Actions.OrderBy(a => a.Action.Order).ThenBy(a => a.Action.Name);
                foreach (var groupAction in actionsInGroup)
                {
                    var actionType = groupAction.Action;                    
                    // Writes the label onto the action object itself: group name, then covered
                    // entities over the total selected. For example, "Approve" covering 3 of 5
                    // rows gives "Approve  3/5", with two spaces.
                    actionType.ActionGroupName = groupAction.Name + " " + string.Format(" {0}/{1}", groupAction.Entities.Length, numberOfEntitiesSelected);
                    allActions.Add(actionType);
                }
            }

            var entityDescriptionActions = new EntityDescriptionAndActions();
            // The result goes into Actions rather than ActionHeaders, and ViewBag.IsGroupActions
            // tells the view to expect that.
            entityDescriptionActions.Actions = this.DoActionFiltering(allActions.ToArray());

            ViewBag.IsGroupActions = true;
            ViewBag.ReportInsatnceID = instanceId;
            ViewBag.ShowDescription = false;
            ViewBag.MenuType = menuType;
            // A fresh menu id is generated on every call, because no caller-supplied id is
            // accepted here.
            ViewBag.MenuInstanceID = Guid.NewGuid().ToString().Replace("{", "").Replace("}", "").Replace("-", "");
            ViewBag.EntityInof = inputs;
            // Only the first selected entity's type and id are exposed. An empty selection leaves
            // both keys unset.
            if (inputs.Length > 0)
            {
                ViewData["EntityTypeName"] = inputs[0].EntityTypeName;
                ViewData["ActionEntityID"] = inputs[0].EntityId;
            }                     

            return View("~/Areas/HtmlPage/Views/Page/_ActionsAndDescription.cshtml", entityDescriptionActions);
        }
    }
}
