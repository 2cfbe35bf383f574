/*
 * Builds the view model for an action bar by turning action headers into button groups that are
 * split into a primary list and a secondary list. The constructor that takes a
 * BaseActionBarActionsModel picks the target entity, takes the headers from the model or fetches
 * them from the folder service, and then filters them and applies overrides. It groups the actions
 * by sort index and label, or by category. Groups made only of overflow actions are queued and
 * used to pad each list up to its minimum size. An optional "All" group is appended, and a
 * combined list is built last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorveNor;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Utilities;
using ZalvoVia.Mvc.Host.Helpers;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Folder;
using ZalvoVia.Security;
using TorveNor.ServiceLayer.Actions;
using TorveNor.Design.Report;
using Welnotec.Components.Page;

namespace ZalvoVia.Mvc.Host.Models
{
    public class ActionsBarModel : BaseActionBar
    {
        public List<ActionButtonGroupInfo> PrimaryGroupInfo;
        public List<ActionButtonGroupInfo> SecondaryGroupInfo;
        public List<ActionButtonGroupInfo> AllGroupsActions;

        public string InstanceId { get; set; }
        public string ActionFunctionName { get; set; }
        public string ActionsForEntityId { get; set; }
        public string EntityTypeName { get; set; }

        public ActionsBarModel()
        {
            // Keeps only the letters and digits of a hyphenated GUID string, leaving 32
            // characters, so the id can be embedded in the generated function name below.
            InstanceId = new string(Guid.NewGuid().ToString().Where(c => char.IsLetterOrDigit(c)).ToArray());
            ActionFunctionName =  "executeAction_" + InstanceId;

            PrimaryGroupInfo = new List<ActionButtonGroupInfo>();
            SecondaryGroupInfo = new List<ActionButtonGroupInfo>();
            AllGroupsActions = new List<ActionButtonGroupInfo>();
        }

        /// <summary>
        /// Chaining to the default constructor makes all three lists non-null, even when the early
        /// returns below leave the bar empty.
        /// </summary>
        public ActionsBarModel(BaseActionBarActionsModel model) 
            : this() 
        {
            MinPrimaryActions = model.MinPrimaryActions;
            MinSecondaryActions = model.MinSecondaryActions;
            ShowAllButton = model.ShowAllButton;

            // Any group whose label contains this marker is never added to either list.
            string REMOVE_ACTION_FRAGMENT = "[SL]";
            if (model.ShowEntityActions)
            {
                // A null or empty entity action list returns at once, leaving the entity id unset
                // and every list empty.
                if (model.EntityActions == null)
                    return;

                IEnumerable<EntityReportAction> actions = model.EntityActions;

                EntityReportAction reportAction = actions.FirstOrDefault();

                if (reportAction == null)
                    return;

                ActionsForEntityId = reportAction.EntityID;
                EntityTypeName = reportAction.EntityTypeName;
            }
            else
            {
                ActionsForEntityId = model.FolderId;
                EntityTypeName = typeof(TorveNor.ServiceLayer.Services.Folder.Folder).ToString();
            }

            ActionHeader[] actionHeaders = null;

            if (model.ActionHeaders != null)
            {
                actionHeaders = model.ActionHeaders;
            }
            else
            {
                var currentUserContext = ContextHolder.GetCurrentUserContext();
                // Asks the service for menu and button actions of the resolved entity id.
                var descriptionsAndActionsForAnyEntity = ServiceHolder.FolderService.GetDescriptionAndActionsForAnyEntity(currentUserContext, new[] { EntityActionType.Menu, EntityActionType.Button }, model.EntityTypeName, ActionsForEntityId);
                actionHeaders = descriptionsAndActionsForAnyEntity.ActionHeaders;
            }
            actionHeaders = HtmlHelperExtensions.DoActionFiltering(actionHeaders);
            // Drops null headers and navigation actions that lead to the folder the bar already
            // belongs to.
            actionHeaders = actionHeaders
                .Where(a => a != null && (!(a is NavigateActionHeader) || ((NavigateActionHeader)a).FolderId != model.FolderId))
                .ToArray();

            var overrides = model.FilterActions ? model.ActionFilters : null;
            overrides = overrides ?? new ActionButtonOverride[] { };

            ActionButtonInfo[] allVisibleActions = null;
            if (model.FilterActions)
            {
                // Each override is consumed at most once. If two actions share a name and
                // category, only the first gets the override, and the second is shown only if
                // another matching override remains.
                var remainingOverrides = new List<ActionButtonOverride>(overrides ?? new ActionButtonOverride[] { });
                var tempList = new List<ActionButtonInfo>();
                foreach (ActionHeader action in actionHeaders)
                {
                    // Here a null or whitespace category on both sides counts as a match.
                    ActionButtonOverride overrideInfo = remainingOverrides.FirstOrDefault(f => f != null
                        && (f.OriginalCategory == action.Category || (string.IsNullOrWhiteSpace(f.OriginalCategory) && string.IsNullOrWhiteSpace(action.Category)))
                        && f.OriginalActionName == action.Name);

                    // When filtering, an action with no matching override is hidden.
                    if (overrideInfo == null)
                        continue;

                    ActionButtonInfo actionButtonInfo = new ActionButtonInfo(action, overrideInfo);

                    //remove from remaining and add to final list
                    remainingOverrides.Remove(overrideInfo);
                    tempList.Add(actionButtonInfo);
                }
                allVisibleActions = tempList.ToArray();
            }
            else
            {
                // Without filtering, every action is shown. The override lookup here needs exact
                // category equality, so a null category does not match an empty one. Actions with
                // no match get a null override.
                allVisibleActions = (actionHeaders ?? new ActionHeader[] { })
                    .Where(a => a != null && (!(a is NavigateActionHeader) || ((NavigateActionHeader)a).FolderId != model.FolderId))
                    .Select(a => new ActionButtonInfo(a, overrides.FirstOrDefault(o => o.OriginalActionName == a.Name && o.OriginalCategory == a.Category)))
                    .ToArray();
            }

            // Holds the overflow-only groups in the order they are met, as filler for the minimum
            // counts below.
            var dividedActions = new Queue<IGrouping<Tuple<int, string>, ActionButtonInfo>>();
            // Tuple keys compare by value, so uncategorized actions with equal SortIndex and Label
            // merge into one group. Categorized actions are grouped by category under the fixed
            // index 42024; for example, two actions in category "Export" become one group labelled
            // "Export".
            var grouped = allVisibleActions.Where(a => String.IsNullOrWhiteSpace(a.Category)).GroupBy(a => new Tuple<int, string>(a.SortIndex, a.Label))
                .Union(allVisibleActions.Where(a => !String.IsNullOrWhiteSpace(a.Category)).GroupBy(a => new Tuple<int, string>(42024, a.Category)));
            foreach (var group in grouped)
            {
                var btn = new ActionButtonGroupInfo(group.Key.Item2, group.ToArray());
                if (btn.hasContextmenu)
                {
                    // A context-menu group takes the lowest SortIndex of its members instead of
                    // 42024; for example, members at 5 and 9 give 5.
                    btn.SortOrder = group.Min(a => a.SortIndex);  //need something early to pull up the context menus
                } else
                {
                    btn.SortOrder = group.Key.Item1;
                }

                if (group.All(a => a.DisplayType == ActionDisplayType.Overflow))
                {
                    dividedActions.Enqueue(group);
                    // This writes back to the source model, so the "All" group below is added
                    // whenever any overflow group exists.
                    model.ShowAllButton = true;
                }
                else if (group.Any(a => a.DisplayType == ActionDisplayType.Primary))
                {
                    //This is in the primary menu!
                    if (btn.Label.IndexOf(REMOVE_ACTION_FRAGMENT) == -1) { PrimaryGroupInfo.Add(btn); }
                }
                else
                {
                    //This goes in secondary menu!
                    var insertIndex = SecondaryGroupInfo.Count(i => i.SortOrder < btn.SortOrder);
                    // The insert index counts the items with a strictly lower SortOrder, which
                    // keeps the list ascending. With orders [1,3,3,7], a new 3 goes to index 1,
                    // ahead of the existing 3s.
                    if (btn.Label.IndexOf(REMOVE_ACTION_FRAGMENT) == -1) { SecondaryGroupInfo.Insert(insertIndex, btn); }
                }
            }

            // Existing primaries stay first, and queued groups are appended in queue order. The
            // counter counts only the added groups without the marker, starting from zero, so 1
            // existing group with a minimum of 3 can end with 4.
            if (model.MinPrimaryActions > 0 && PrimaryGroupInfo.Count() < model.MinPrimaryActions)
            {
                var newPrimaryGroup = new List<ActionButtonGroupInfo>();
                if (PrimaryGroupInfo.Count() > 0)
                {
                    newPrimaryGroup.AddRange(PrimaryGroupInfo);
                }
                var i = 0;
                while (i < model.MinPrimaryActions)
                {

                    if (dividedActions.Count == 0)
                    {
                        break;
                    }

                    var group = dividedActions.Dequeue();
                    var btn = new ActionButtonGroupInfo(group.Key.Item2, group.ToArray());
                    if (btn.hasContextmenu)
                    {
                        btn.SortOrder = group.Min(a => a.SortIndex);  //need something early to pull up the context menus
                    }
                    else
                    {
                        btn.SortOrder = group.Key.Item1;
                    }
                    if (btn.Label.IndexOf(REMOVE_ACTION_FRAGMENT) == -1)
                    {
                        ++i;
                        newPrimaryGroup.Add(btn);
                    }
                };
                PrimaryGroupInfo = newPrimaryGroup;
            }

            // Draws only from the groups the primary padding left in the queue, inserting them in
            // SortOrder position.
            if (model.MinSecondaryActions > 0 && SecondaryGroupInfo.Count() < model.MinSecondaryActions)
            {
                var newSecondaryGroup = new List<ActionButtonGroupInfo>();
                if (SecondaryGroupInfo.Count() > 0)
                {
                    newSecondaryGroup.AddRange(SecondaryGroupInfo);
                }
                var i = 0;
                while (i < model.MinSecondaryActions)
                {

                    if (dividedActions.Count == 0)
                    {
                        break;
                    }

                    var group = dividedActions.Dequeue();
                    var btn = new ActionButtonGroupInfo(group.Key.Item2, group.ToArray());
                    if (btn.hasContextmenu)
                    {
                        btn.SortOrder = group.Min(a => a.SortIndex);  //need something early to pull up the context menus
                    }
                    else
                    {
                        btn.SortOrder = group.Key.Item1;
                    }

                    var insertIndex = newSecondaryGroup.Count(g => g.SortOrder < btn.SortOrder);
                    if (btn.Label.IndexOf(REMOVE_ACTION_FRAGMENT) == -1)
                    {
                        ++i;
                        newSecondaryGroup.Insert(insertIndex, btn);
                    }
                };
                SecondaryGroupInfo = newSecondaryGroup;
            }

 
            if (model.ShowAllButton)
            {
                // The "All" group lists every header that survived the filtering at the top, with
                // no overrides, including actions that the override filter hid. It is appended
                // after the sorted secondaries.
                SecondaryGroupInfo = SecondaryGroupInfo.Union(new[] { new ActionButtonGroupInfo("All", (actionHeaders ?? new ActionHeader[] { }).Select(a => new ActionButtonInfo(a, null)).ToArray(), ActionDisplayType.Secondary) }).ToList();
            }

            // Built before the primary list is sorted, so its primary part keeps insertion order.
            AllGroupsActions = PrimaryGroupInfo.Union(SecondaryGroupInfo).ToList();
            // Only the primary list is sorted here, because the secondary list was kept ordered as
            // it was built.
            PrimaryGroupInfo = PrimaryGroupInfo.OrderBy(c => c.SortOrder).ToList();
        }
    }
}
