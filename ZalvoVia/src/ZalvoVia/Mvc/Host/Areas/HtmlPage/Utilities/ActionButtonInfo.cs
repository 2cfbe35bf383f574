/*
 * Wraps one action, given either as a BaseActionType or as an ActionHeader, together with an
 * optional override, and resolves its category, label, sort index and display type. A resolved
 * value comes from the override only when the override is present and OverrideDisplayInfo is true;
 * otherwise Action is read first and ActionHeader second.
 */
using System;
using TorveNor.ServiceLayer.Actions;
using Welnotec.Components.Page;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Utilities
{
    public sealed class ActionButtonInfo
    {
        public BaseActionType Action { get; private set; }

        /// <summary>
        /// The public setter lets ActionHeader be assigned after the BaseActionType constructor has
        /// run; the getters below still prefer Action when both are set.
        /// </summary>
        public ActionHeader ActionHeader { get; set; }

        public ActionButtonOverride Override { get; private set; } 

        /// <summary>
        /// A null action throws ArgumentNullException, but the override may be null, and then the
        /// getters return the wrapped action's own values.
        /// </summary>
        public ActionButtonInfo(BaseActionType action, ActionButtonOverride @override)
        {
            if (action == null)
                throw new ArgumentNullException("action");

            Action = action;
            Override = @override;
        }
        
        public ActionButtonInfo(ActionHeader action, ActionButtonOverride @override)
        {
            if (action == null)
                throw new ArgumentNullException("action");

            ActionHeader = action;
            Override = @override;
        }

        public string Category
        {
            get
            {
                if (Override == null || Override.OverrideDisplayInfo == false)
                {
                    if (Action != null)
                    {
                        return Action.Category;
                    }
                    if (ActionHeader != null)
                    {
                        return ActionHeader.Ca;
                    }
                }

                // When display info is overridden and ShowInCategory is false, this yields an
                // empty string instead of OverridedCategory.
                return Override.ShowInCategory ? Override.OverridedCategory : string.Empty;
            }
        }

        public string Label
        {
            get
            {
                if (Override == null || Override.OverrideDisplayInfo == false)
                {
                    if (Action != null)
                    {
                        return Action.Name;
                    }
                    if (ActionHeader != null)
                    {
                        return ActionHeader.Nm;
                    }
                }

                return Override.OverridedActionName;
            }
        }

        public int SortIndex
        {
            get
            {
                if (Override == null || Override.OverrideDisplayInfo == false)
                {
                    if (Action != null)
                    {
                        return Action.Order;
                    }
                    if (ActionHeader != null)
                    {
                        return ActionHeader.Or;
                    }
                }

                return Override.OverridedSortIndex;
            }
        }

        public ActionDisplayType DisplayType
        {
            get
            {
                // KeepOriginal keeps the action's own display type even when display info is
                // overridden, so the label and order can change while the type stays the same.
                if (Override == null || Override.OverrideDisplayInfo == false || Override.OverridedType == ActionButtonOverrideType.KeepOriginal)
                {
                    if (Action != null)
                    {
                        return Action.DisplayType;
                    }
                    if (ActionHeader != null)
                    {
                        return ActionHeader.DisplayType;
                    }
                }

                // Override types map as follows: Primary gives Button, Secondary gives Link, and
                // any other value gives Menu.
                if (Override.OverridedType == ActionButtonOverrideType.Primary)
                    return ActionDisplayType.Button;
                
                if (Override.OverridedType == ActionButtonOverrideType.Secondary)
                    return ActionDisplayType.Link;

                return ActionDisplayType.Menu;
            }
        }

        /// <summary>
        /// Ignores the override entirely and returns false when neither form of action is set.
        /// </summary>
        public bool IsCreatElementAction
        {
            get
            {
                if (Action != null)
                {
                    return Action.IsCreateElementAction;
                }
                if (ActionHeader != null)
                {
                    return ActionHeader.IsCreateElementAction;
                }

                return false;
            }
        }
    }
}
