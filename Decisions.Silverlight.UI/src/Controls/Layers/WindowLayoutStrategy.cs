/*
 * Positions a layer's content and returns the rectangle it used. SilverWindowContent supplies its
 * own arrange area. Any other element is centred at its desired size in the space it is given.
 */
using System.Windows;
using System.Windows.Controls;

namespace Decisions.Silverlight.UI.Controls.Layers
{
    internal sealed class WindowLayoutStrategy : ISilverLayerLayoutStrategy
    {
        public Rect ArrangeContent(FrameworkElement content, Size finalSize)
        {
            Rect finalRect;

            if (content is SilverWindowContent)
            {
                finalRect = ((SilverWindowContent)content).GetArrangeArea(finalSize);
            }
            else
            {
                Size desiredSize = content != null ? content.DesiredSize : Size.Empty;
                // Centring halves the spare room on each axis. For example, a 200x100 element in
                // an 800x600 area is placed at (300, 250).
                finalRect = new Rect((finalSize.Width - desiredSize.Width) / 2, (finalSize.Height - desiredSize.Height) / 2, desiredSize.Width, desiredSize.Height);
            }


            content.Arrange(finalRect);
            return finalRect;
        }
    }
}
