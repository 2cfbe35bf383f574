using System.Windows;

namespace Decisions.Silverlight.UI.Controls.Layers
{
    public static class Extenders
    {
        /// <summary>Shows the element in a new resizable window with the given title and returns that window.</summary>
        public static SilverWindow ShowInWindow(this FrameworkElement element, string title)
        {
            var window = new SilverWindow(element) { Title = title, CanResize = true };
            window.Show();
            return window;
        }
    }
}
