/*
 * A button that shows ascending, descending or remove-sort indicators according to SortOrder.
 * ShowCurrentState displays the indicator for the current order. ShowNextState previews the one a
 * click would lead to, in the cycle None, then Ascending, then Descending, then remove.
 * OnApplyTemplate must run before any indicator can be shown, because until then all three parts
 * are null. Hover shows the preview on enter and restores the current state on leave, but only
 * while the order is None or Ascending.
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
    [TemplatePart(Name = "AscIndicator", Type = typeof(SilverDataGridColumnActionIndicator))]
    [TemplatePart(Name = "RemoveSortIndicator", Type = typeof(SilverDataGridColumnActionIndicator))]
    [TemplatePart(Name = "DescIndicator", Type = typeof(SilverDataGridColumnActionIndicator))]
    public class SilverDataGridSortActionButton : Button
    {
        /// <summary>
        /// Any of these stays null when the template lacks the named part, so every access is
        /// null-checked.
        /// </summary>
        SilverDataGridColumnActionIndicator ascIndicator;
        SilverDataGridColumnActionIndicator descIndicator;
        SilverDataGridColumnActionIndicator removeSortIndicator;

        /// <summary>
        /// Starts at the enum's default value until SortOrder is assigned.
        /// </summary>
        TorveNor.Design.Report.SortOrder sortOrder;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            ascIndicator = GetTemplateChild("AscIndicator") as SilverDataGridColumnActionIndicator;
            descIndicator = GetTemplateChild("DescIndicator") as SilverDataGridColumnActionIndicator;
            removeSortIndicator = GetTemplateChild("RemoveSortIndicator") as SilverDataGridColumnActionIndicator;

            // Re-applies an order that may have been set before the template was loaded.
            ShowCurrentState();
        }
        public TorveNor.Design.Report.SortOrder SortOrder
        {
            get { return sortOrder; }
            set
            {   
                sortOrder = value;
                ShowCurrentState();
            }
        }

        /// <summary>
        /// Collapses all three indicators. For Ascending, the ascending indicator becomes active
        /// and visible and the descending one inactive, and Descending mirrors this. Any other
        /// value leaves both inactive and nothing visible. The remove indicator is only ever
        /// collapsed here, and its IsActive is never set. This method does not check IsEnabled.
        /// </summary>
        public void ShowCurrentState()
        {
            if (ascIndicator != null)
                ascIndicator.Visibility = System.Windows.Visibility.Collapsed;
            
            if (descIndicator != null)
                descIndicator.Visibility = System.Windows.Visibility.Collapsed;
            
            if (removeSortIndicator != null)
                removeSortIndicator.Visibility = System.Windows.Visibility.Collapsed;

            if (SortOrder == TorveNor.Design.Report.SortOrder.Ascending)
            {
                if (ascIndicator != null)
                {
                    ascIndicator.IsActive = true;
                    ascIndicator.Visibility = System.Windows.Visibility.Visible;
                }
                if (descIndicator != null)
                    descIndicator.IsActive = false;
            }
            else if (SortOrder == TorveNor.Design.Report.SortOrder.Descending)
            {
                if (descIndicator != null)
                {
                    descIndicator.IsActive = true;
                    descIndicator.Visibility = System.Windows.Visibility.Visible;
                }
                if (ascIndicator != null)
                    ascIndicator.IsActive = false;
            }
            else
            {
                if (ascIndicator != null)
                    ascIndicator.IsActive = false;
                if (descIndicator != null)
                    descIndicator.IsActive = false;
            }

        }
        /// <summary>
        /// Collapses all three indicators before checking IsEnabled, so a disabled button ends with
        /// nothing visible. Example: with SortOrder Ascending, only the descending indicator
        /// becomes visible, previewing the next click. An order outside the three named values
        /// leaves everything hidden.
        /// </summary>
        public void ShowNextState()
        {
            if (ascIndicator != null)
                ascIndicator.Visibility = System.Windows.Visibility.Collapsed;
            if (descIndicator != null)
                descIndicator.Visibility = System.Windows.Visibility.Collapsed;
            if (removeSortIndicator != null)
                removeSortIndicator.Visibility = System.Windows.Visibility.Collapsed;

            if (!IsEnabled)
                return;

            if (SortOrder == TorveNor.Design.Report.SortOrder.None)
            {
                if (ascIndicator != null)
                    ascIndicator.Visibility = System.Windows.Visibility.Visible;
            }
            else if (SortOrder == TorveNor.Design.Report.SortOrder.Ascending)
            {
                if (descIndicator != null)
                    descIndicator.Visibility = System.Windows.Visibility.Visible;
            }
            else if (SortOrder == TorveNor.Design.Report.SortOrder.Descending)
            {
                if (removeSortIndicator != null)
                    removeSortIndicator.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// At Descending, hovering leaves the display unchanged, so within this class the
        /// remove-sort preview appears only through a direct call to ShowNextState.
        /// </summary>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            if (SortOrder == TorveNor.Design.Report.SortOrder.None || SortOrder == TorveNor.Design.Report.SortOrder.Ascending)
                ShowNextState();
        }
        /// <summary>
        /// Uses the same condition as OnMouseEnter, so at None entering shows the ascending preview
        /// and leaving hides it again.
        /// </summary>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            if(SortOrder == TorveNor.Design.Report.SortOrder.None || SortOrder == TorveNor.Design.Report.SortOrder.Ascending)
                ShowCurrentState();
        }
    }
}
