using System.Collections.ObjectModel;
using System.Windows;

namespace Decisions.Silverlight.UI.Themes
{
    /// <summary>Extra named styles a theme gives a control (through ThemeProperties.Styles).</summary>
    public class StylesCollection : Collection<StyleItem>
    {
    }

    public class StyleItem
    {
        public string Key { get; set; }
        public Style Value { get; set; }
    }
}
