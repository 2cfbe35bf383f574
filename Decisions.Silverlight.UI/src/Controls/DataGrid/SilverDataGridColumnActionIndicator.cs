/*
 * Templated content control that shows one of three visual states. Mouse enter and leave on the
 * template's Root part set IsMouseOver, while IsActive is set from outside. Each change of either
 * flag re-evaluates the state, with MouseOver outranking Active and Active outranking Normal.
 * OnApplyTemplate unhooks the previous Root before hooking the new one, so a re-templated control
 * keeps no handlers on an old element.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Decisions.Silverlight.UI.Controls.DataGrid
{
    [TemplatePart(Name = "Root", Type = typeof(FrameworkElement))]
    [TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Active", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "MouseOver", GroupName = "CommonStates")]
    public class SilverDataGridColumnActionIndicator : ContentControl
    {
        private FrameworkElement root;
        private bool isActive = false;
        private bool isMouseOver = false;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (root != null)
            {
                root.MouseEnter -= OnRootMouseEnter;
                root.MouseLeave -= OnRootMouseLeave;
            }

            // If the template has no Root, hover is not tracked and only the two properties change
            // the state.
            root = GetTemplateChild("Root") as FrameworkElement;

            if (root != null)
            {
                root.MouseEnter += OnRootMouseEnter;
                root.MouseLeave += OnRootMouseLeave;
            }

            // Applies the current flags to the newly loaded template, so states set before the
            // template existed still show.
            UpdateVisualState();
        }

        public bool IsActive
        {
            get { return isActive; }
            set
            {
                isActive = value;
                UpdateVisualState();
            }
        }

        public bool IsMouseOver
        {
            get { return isMouseOver; }
            set
            {
                isMouseOver = value;
                UpdateVisualState();
            }
        }

        void OnRootMouseEnter(object sender, MouseEventArgs e)
        {
            IsMouseOver = true;
        }

        void OnRootMouseLeave(object sender, MouseEventArgs e)
        {
            IsMouseOver = false;
        }

        void UpdateVisualState()
        {
            // When the control is both hovered and active it shows MouseOver. Active appears only
            // after the mouse leaves.
            if (isMouseOver)
            {
                VisualStateManager.GoToState(this, "MouseOver", true);
            }
            else if (isActive)
            {
                VisualStateManager.GoToState(this, "Active", true);
            }
            else
            {
                VisualStateManager.GoToState(this, "Normal", true);
            }
        }
    }
}
