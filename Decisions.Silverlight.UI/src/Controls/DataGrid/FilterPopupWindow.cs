using System.Windows;
using Decisions.Silverlight.UI.Controls.Layers;

namespace Decisions.Silverlight.UI.Controls.DataGrid
{
    /// <summary>Shows a column's filter editor just below the header button that opened it; a click outside closes it.</summary>
    public class FilterPopupWindow : SilverLayer
    {
        public FilterPopupWindow(FrameworkElement content, UIElement target)
        {
            Content = content;
            ShowOverlay = false;
            AutoClose = true;
            LayoutStrategy = new AttachedLayoutStrategy(new GlobalRectangle(target), 0, double.NaN, double.NaN, 0, false, false);
        }
    }
}
