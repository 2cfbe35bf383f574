/*
 * Themed header title that tracks hover for its own visual state. It also lets its owner show or
 * hide the template's remove button. The button is looked up only in OnApplyTemplate, so
 * visibility requests made before then are ignored.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Decisions.Silverlight.UI.Controls.Matrix
{
    public class HeaderTitle : ContentControl
    {
        public HeaderTitle()
        {
            Themes.ThemeManager.SetStyleKey(this, "MatrixHeaderTitle");
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.btnRemove = this.GetTemplateChild("btnRemove") as Button;
        }

        private bool isMouseOver;
        private Button btnRemove;

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            this.isMouseOver = true;
            this.UpdateVisualState();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            this.isMouseOver = false;
            this.UpdateVisualState();
        }

        public void ToggleRemoveButtonVisibility(bool isVisible)
        {
            if (this.btnRemove != null)
            {
                // Only opacity changes, so a hidden button keeps its layout space and still takes
                // part in hit testing.
                this.btnRemove.Opacity = isVisible ? 1 : 0;
            }
        }

        private void UpdateVisualState()
        {
            string state = this.isMouseOver ? "MouseOver" : "Normal";
            VisualStateManager.GoToState(this, state, true);
        }
    }
}
