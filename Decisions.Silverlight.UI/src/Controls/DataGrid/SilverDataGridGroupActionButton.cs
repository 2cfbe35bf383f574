/*
 * A button that shows one of two template indicators depending on whether its column is grouped.
 * OnApplyTemplate looks up both parts by name, and then ShowCurrentState or ShowNextState redraws
 * them. Both methods first collapse every indicator and then reveal at most one, so they can be
 * called in any order and as often as needed. Setting IsGrouped redraws the current state at once,
 * and hovering over a grouped button calls ShowNextState.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Decisions.Silverlight.UI.Controls.DataGrid
{
    [TemplatePart(Name = "GroupIndicator", Type = typeof(SilverDataGridColumnActionIndicator))]
    [TemplatePart(Name = "RemoveGroupIndicator", Type = typeof(SilverDataGridColumnActionIndicator))]
    public class SilverDataGridGroupActionButton : Button
    {
        /// <summary>
        /// Either part stays null if the template lacks it or holds another type under that name,
        /// so every use below checks for null first.
        /// </summary>
        SilverDataGridColumnActionIndicator groupIndicator;
        SilverDataGridColumnActionIndicator removeGroupIndicator;

        /// <summary>
        /// Starts false, so until IsGrouped is set the current state shows no indicator.
        /// </summary>
        bool isGrouped = false;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            groupIndicator = GetTemplateChild("GroupIndicator") as SilverDataGridColumnActionIndicator;
            removeGroupIndicator = GetTemplateChild("RemoveGroupIndicator") as SilverDataGridColumnActionIndicator;

            // IsGrouped may have been set before the template existed, so the stored flag is
            // applied again to the parts that were just fetched.
            ShowCurrentState();
        }
        public bool IsGrouped
        {
            get { return isGrouped; }
            set
            {
                isGrouped = value;
                ShowCurrentState();
            }
        }

        /// <summary>
        /// Collapses both indicators and then, only when the button is enabled, shows the group
        /// indicator as active if grouped. When not grouped, both indicators are marked inactive
        /// and stay hidden. A disabled button ends with both hidden and their IsActive values
        /// unchanged.
        /// </summary>
        public void ShowCurrentState()
        {
            if (groupIndicator != null)
                groupIndicator.Visibility = System.Windows.Visibility.Collapsed;

            if (removeGroupIndicator != null)
                removeGroupIndicator.Visibility = System.Windows.Visibility.Collapsed;

            if (!IsEnabled)
                return;

            if (IsGrouped)
            {
                if (groupIndicator != null)
                {
                    groupIndicator.IsActive = true;
                    groupIndicator.Visibility = System.Windows.Visibility.Visible;
                }
                if (removeGroupIndicator != null)
                    removeGroupIndicator.IsActive = false;
            }
            else
            {
                if (groupIndicator != null)
                    groupIndicator.IsActive = false;
                if (removeGroupIndicator != null)
                    removeGroupIndicator.IsActive = false;
            }

        }
        /// <summary>
        /// Shows what a click would switch to: the remove indicator when grouped, the group
        /// indicator when not. Unlike ShowCurrentState, it returns before collapsing anything when
        /// the button is disabled, so the indicators keep their visibility. IsActive is never
        /// changed here.
        /// </summary>
        public void ShowNextState()
        {
            if (!IsEnabled)
                return;

            if (groupIndicator != null)
                groupIndicator.Visibility = System.Windows.Visibility.Collapsed;
            if (removeGroupIndicator != null)
                removeGroupIndicator.Visibility = System.Windows.Visibility.Collapsed;

            if (IsGrouped)
            {
                if (removeGroupIndicator != null)
                    removeGroupIndicator.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                if (groupIndicator != null)
                    groupIndicator.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Hover has no visible effect while the button is not grouped.
        /// </summary>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            if (IsGrouped)
                ShowNextState();
        }
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            if (IsGrouped)
                ShowNextState();
        }
    }
}
