/*
 * Visual for one HeaderInfo, which it takes as its DataContext. After the template is applied, it
 * picks one of three title parts according to how many children the header has. On mouse enter and
 * leave, it switches its own visual state and shows or hides that title's remove button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Decisions.Silverlight.UI.Controls.Matrix
{
    public class HeaderInfoView : ContentControl
    {
        /// <summary>
        /// Holds the title part chosen in UpdateHeaderTitleControl. Until the template is applied
        /// it is null, and hovering only changes the visual state.
        /// </summary>
        private HeaderTitle headerTitle;
        private HeaderTitle childHeaderTitle;
        private HeaderTitle leafHeaderTitle;
        private HeaderTitle topHeaderTitle;

        public HeaderInfoView()
        {
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this.childHeaderTitle = this.GetTemplateChild("childTitle") as HeaderTitle;
            this.leafHeaderTitle = this.GetTemplateChild("leafTitle") as HeaderTitle;
            this.topHeaderTitle = this.GetTemplateChild("topTitle") as HeaderTitle;

            this.UpdateHeaderTitleControl();
        }

        public HeaderInfoView(HeaderInfo header) : this()
        {
            this.DataContext = header;
        }

        /// <summary>
        /// Relies on DataContext being a HeaderInfo, as the header constructor sets it. Headers
        /// with two or more children use childTitle, those with exactly one use leafTitle, and
        /// those with none use topTitle.
        /// </summary>
        private void UpdateHeaderTitleControl()
        {
            HeaderInfo hi = this.DataContext as HeaderInfo;

            if (hi.HasChildren)
            {
                headerTitle = hi.IsCollapsable ? this.childHeaderTitle : this.leafHeaderTitle;
            }
            else
            {
                headerTitle = this.topHeaderTitle;
            }
        }

        private bool isMouseOver;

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

        /// <summary>
        /// First sets the remove button's opacity through the chosen title, then moves to MouseOver
        /// or Normal with transitions.
        /// </summary>
        private void UpdateVisualState()
        {
            if (this.headerTitle != null)
                this.headerTitle.ToggleRemoveButtonVisibility(this.isMouseOver);

            string state = this.isMouseOver ? "MouseOver" : "Normal";
            VisualStateManager.GoToState(this, state, true);
        }
    }
}
