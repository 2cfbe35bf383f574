using System.Windows;

namespace Decisions.Silverlight.UI.Themes
{
    public static class ThemeHelper
    {
        /// <summary>Gives the element the theme's style for its type, keyed by the type's name.</summary>
        public static void ApplyDefaultThemeStyle(FrameworkElement element)
        {
            if (element != null && ThemeManager.Instance.GetStyle(element.GetType().Name) != null)
                ThemeManager.SetStyleKey(element, element.GetType().Name);
        }
    }
}
