using System.Windows;
using System.Windows.Controls;

namespace Decisions.Silverlight.UI.Controls.Layers
{
    /// <summary>The frame a SilverWindow puts around its content: centered at its desired size, or filling the area when maximized.</summary>
    public class SilverWindowContent : ContentControl
    {
        public SilverWindowState WindowState { get; set; }

        public Rect GetArrangeArea(Size finalSize)
        {
            if (WindowState == SilverWindowState.Maximized)
                return new Rect(0, 0, finalSize.Width, finalSize.Height);
            return new Rect((finalSize.Width - DesiredSize.Width) / 2, (finalSize.Height - DesiredSize.Height) / 2, DesiredSize.Width, DesiredSize.Height);
        }
    }
}
