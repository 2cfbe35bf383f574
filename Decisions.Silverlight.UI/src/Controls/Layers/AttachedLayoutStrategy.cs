using System.Windows;

namespace Decisions.Silverlight.UI.Controls.Layers
{
    /// <summary>
    /// Places a layer's content next to a target area: each offset that is not NaN ties the content's left or top
    /// to that side of the target (as GlobalRelativePoint does); matchWidth/matchHeight give it the target's size.
    /// </summary>
    public class AttachedLayoutStrategy : ISilverLayerLayoutStrategy
    {
        readonly GlobalRelativePoint anchor;
        readonly bool matchWidth;
        readonly bool matchHeight;

        public AttachedLayoutStrategy(GlobalRectangle target, double offsetLeft, double offsetTop, double offsetRight, double offsetBottom, bool matchWidth, bool matchHeight)
        {
            anchor = new GlobalRelativePoint(target, offsetLeft, offsetTop, offsetRight, offsetBottom);
            this.matchWidth = matchWidth;
            this.matchHeight = matchHeight;
        }

        public Rect ArrangeContent(FrameworkElement content, Size finalSize)
        {
            Point location = anchor.GetPoint(Application.Current.RootVisual);
            Rect target = anchor.Rectangle.GetRect(Application.Current.RootVisual);
            var rect = new Rect(location, new Size(matchWidth ? target.Width : content.DesiredSize.Width, matchHeight ? target.Height : content.DesiredSize.Height));
            content.Arrange(rect);
            return rect;
        }
    }
}
