/*
 * Two boolean dependency properties drive visual states. A change to either one puts the control
 * into the current state of both groups, so the collapsed and menu states never go out of step.
 * The states named in OnStateChanged must exist in the control's template to have any effect.
 */
using System.Windows;
using System.Windows.Controls;

namespace Decisions.Silverlight.UI.Controls.Matrix
{
    /// <summary>One listed item inside a matrix cell (its DataContext is the IntersectionDisplayData); collapsed items show only their first line.</summary>
    public class RichCellItem : ContentControl
    {
        public static readonly DependencyProperty IsCollapsedProperty =
            DependencyProperty.Register("IsCollapsed", typeof(bool), typeof(RichCellItem), new PropertyMetadata(false, OnStateChanged));

        public static readonly DependencyProperty IsMenuVisibleProperty =
            DependencyProperty.Register("IsMenuVisible", typeof(bool), typeof(RichCellItem), new PropertyMetadata(false, OnStateChanged));

        public bool IsCollapsed
        {
            get { return (bool)GetValue(IsCollapsedProperty); }
            set { SetValue(IsCollapsedProperty, value); }
        }

        public bool IsMenuVisible
        {
            get { return (bool)GetValue(IsMenuVisibleProperty); }
            set { SetValue(IsMenuVisibleProperty, value); }
        }

        static void OnStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = (RichCellItem)d;
            // Transitions are used, so the change to the new state is animated where the template
            // defines transitions.
            VisualStateManager.GoToState(item, item.IsCollapsed ? "Collapsed" : "Expanded", true);
            VisualStateManager.GoToState(item, item.IsMenuVisible ? "MenuVisible" : "MenuHidden", true);
        }
    }
}
