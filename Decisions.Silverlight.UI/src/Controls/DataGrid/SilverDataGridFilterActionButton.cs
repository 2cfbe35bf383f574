/*
 * Drives a filter button's two indicators: one marking an active filter and one offering its
 * removal. ShowCurrentState shows the filter indicator as active when IsFiltered is set and shows
 * nothing otherwise, while ShowNextState previews the action a click would take. Both first hide
 * every indicator and show nothing while the button is disabled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Decisions.Silverlight.UI.Controls.DataGrid
{
    [TemplatePart(Name = "RemoveFilterIndicator", Type = typeof(SilverDataGridColumnActionIndicator))]
    [TemplatePart(Name = "FilterIndicator", Type = typeof(SilverDataGridColumnActionIndicator))]
    public class SilverDataGridFilterActionButton : Button
    {
        SilverDataGridColumnActionIndicator filterIndicator;
        SilverDataGridColumnActionIndicator removeFilterIndicator;
        bool isFiltered;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            filterIndicator = GetTemplateChild("FilterIndicator") as SilverDataGridColumnActionIndicator;
            removeFilterIndicator = GetTemplateChild("RemoveFilterIndicator") as SilverDataGridColumnActionIndicator;
            // Applies the current IsFiltered to the new parts, since a value set before the
            // template existed had no indicators to update.
            ShowCurrentState();
        }

        public bool IsFiltered
        {
            get { return isFiltered; }
            set
            {
                isFiltered = value;
                // Setting the flag redraws the indicators at once.
                ShowCurrentState();
            }
        }

        public void ShowCurrentState()
        {
            if (filterIndicator != null) filterIndicator.Visibility = Visibility.Collapsed;
            if (removeFilterIndicator != null) removeFilterIndicator.Visibility = Visibility.Collapsed;

            if (!IsEnabled) return;

            // Filtered: the filter indicator is shown as active. Not filtered: only the IsActive
            // flags change and both indicators stay collapsed.
            if (IsFiltered)
            {
                if (filterIndicator != null)
                {
                    filterIndicator.IsActive = true;
                    filterIndicator.Visibility = Visibility.Visible;
                }
                if (removeFilterIndicator != null)
                    removeFilterIndicator.IsActive = false;
            }
            else
            {
                if (filterIndicator != null)
                    filterIndicator.IsActive = false;
                if (removeFilterIndicator != null)
                    removeFilterIndicator.IsActive = true;
            }
        }

        public void ShowNextState()
        {
            if (filterIndicator != null) filterIndicator.Visibility = Visibility.Collapsed;
            if (removeFilterIndicator != null) removeFilterIndicator.Visibility = Visibility.Collapsed;

            if (!IsEnabled) return;

            // A filtered button previews removal; an unfiltered one previews the filter indicator.
            if (IsFiltered)
            {
                if (removeFilterIndicator != null)
                    removeFilterIndicator.Visibility = Visibility.Visible;
            }
            else
            {
                if (filterIndicator != null)
                    filterIndicator.Visibility = Visibility.Visible;
            }
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            // Hovering a filtered button shows the remove indicator.
            if (IsFiltered) ShowNextState();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            if (IsFiltered) ShowNextState();
        }
    }
}
