using System.Windows.Media;

namespace Decisions.Silverlight.UI.Themes
{
    /// <summary>One brush of a theme: the property of a control (in a category) it paints, and its color.</summary>
    public class SilverThemeBrush
    {
        public string Category { get; set; }
        public string Control { get; set; }
        public string Property { get; set; }
        public Color Color { get; set; }
    }
}
