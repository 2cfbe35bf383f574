/*
 * Shows a subclass-supplied element on a layer that is created on the first open and reused
 * afterwards, placed against RootElement by the offset and alignment fields. The shown flag stops
 * a second open while one is showing. It is cleared only when the layer turns invisible, which
 * then calls OnDropDownClosed.
 */
using System.Windows;
using System.Windows.Controls;
using Decisions.Silverlight.UI.Controls.Layers;

namespace Decisions.Silverlight.UI.Controls
{
    /// <summary>
    /// A control that opens a drop-down element (ContentElement) on a layer, attached to RootElement by the offsets
    /// (as AttachedLayoutStrategy reads them); a click outside the drop-down closes it.
    /// </summary>
    public abstract class SilverDropDown : Control
    {
        SilverLayer layer;
        protected bool shown;
        protected double offsetLeft, offsetTop, offsetRight, offsetBottom;
        protected VerticalAlignment verticalAlignment;
        protected HorizontalAlignment horizontalAlignment;
        protected bool makeSameWidth;

        protected SilverDropDown()
        {
            // InitializeContent is virtual and runs from the base constructor, so an override runs
            // before the subclass constructor body has set its own fields.
            InitializeContent();
        }

        /// <summary>Sets where the drop-down opens; the defaults put it below the control's left edge.</summary>
        protected virtual void InitializeContent()
        {
            offsetLeft = 0;
            offsetBottom = 0;
            offsetTop = offsetRight = double.NaN;
            verticalAlignment = VerticalAlignment.Top;
            horizontalAlignment = HorizontalAlignment.Left;
        }

        protected abstract FrameworkElement ContentElement { get; }

        protected abstract FrameworkElement RootElement { get; }

        public void OpenDropDown()
        {
            // shown is set before Show, so a repeated call while the drop-down is open returns
            // here.
            if (shown) return;
            var content = ContentElement;
            if (content == null) return;
            if (layer == null)
            {
                layer = new SilverLayer { ShowOverlay = false, AutoClose = true };
                // The layer is built once, so this handler is attached only once.
                layer.IsVisibleChanged += (s, e) => { if (!(bool)e.NewValue && shown) { shown = false; OnDropDownClosed(); } };
            }
            content.VerticalAlignment = verticalAlignment;
            content.HorizontalAlignment = horizontalAlignment;
            layer.Content = content;
            // The strategy is rebuilt on every open with the current field values.
            layer.LayoutStrategy = new AttachedLayoutStrategy(new GlobalRectangle(RootElement), offsetLeft, offsetTop, offsetRight, offsetBottom, makeSameWidth, false);
            shown = true;
            layer.Show();
        }

        public void CloseDropDown()
        {
            // Before the first open the layer is null and nothing happens.
            if (layer != null) layer.Close();
        }

        public void Close()
        {
            CloseDropDown();
        }

        protected virtual void OnDropDownClosed()
        {
        }
    }
}
