/*
 * Puts itself in a Popup placed relative to the root visual and sized to it, with one content
 * element as its child. Show sizes the layer and opens the popup, creating the popup on the first
 * call; Close only hides it, so the same layer can be shown again. Arrangement is handed to
 * LayoutStrategy when one is set, and a click on the layer's own background closes it when
 * AutoClose is set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Decisions.Silverlight.UI.Controls.Layers
{
    /// <summary>
    /// A layer over the whole application (a popup the size of the root element) that shows one element placed by
    /// its LayoutStrategy. ShowOverlay dims what lies below; with AutoClose a click outside the content closes it.
    /// </summary>
    public class SilverLayer : Panel
    {
        Popup popup;
        FrameworkElement content;

        public SilverLayer()
        {
            ShowOverlay = true;
            // A non-null background makes the whole layer hit-testable, so clicks on empty areas
            // reach the handler.
            Background = Brushes.Transparent;
            MouseLeftButtonDown += OnMouseLeftButtonDown;
        }

        public FrameworkElement Content
        {
            get { return content; }
            set
            {
                // Swaps the single child so only one content element is ever in Children.
                if (content != null) Children.Remove(content);
                content = value;
                if (content != null) Children.Add(content);
            }
        }

        public ISilverLayerLayoutStrategy LayoutStrategy { get; set; }

        public bool ShowOverlay { get; set; }

        public bool AutoClose { get; set; }

        public bool IsShown => popup != null && popup.IsOpen;

        public void Show()
        {
            var root = Application.Current.RootVisual;
            // With ShowOverlay the background is black with alpha 0x40, dimming what lies below;
            // the choice is re-applied on each Show.
            Background = ShowOverlay ? new SolidColorBrush(Color.FromArgb(0x40, 0, 0, 0)) : Brushes.Transparent;
            // The size is taken from the root at each Show; a later resize of the root is not
            // followed until the next Show.
            Width = root.RenderSize.Width;
            Height = root.RenderSize.Height;
            if (popup == null)
                popup = new Popup { Child = this, PlacementTarget = root, Placement = PlacementMode.Relative, StaysOpen = true, AllowsTransparency = true };
            popup.IsOpen = true;
        }

        public void Close()
        {
            if (popup != null)
                popup.IsOpen = false;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            if (content != null) content.Measure(availableSize);
            // The layer claims all offered space whatever the content's size.
            return availableSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            if (content != null)
            {
                if (LayoutStrategy != null) LayoutStrategy.ArrangeContent(content, finalSize);
                else content.Arrange(new Rect(finalSize));
            }
            return finalSize;
        }

        void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // OriginalSource equals the layer only when the click lands outside the content, so
            // clicks inside the content never close it.
            if (AutoClose && e.OriginalSource == this)
                Close();
        }
    }
}
