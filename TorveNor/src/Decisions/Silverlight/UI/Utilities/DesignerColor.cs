using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.ServiceLayer.Services.Theme;

namespace Decisions.Silverlight.UI.Utilities
{
    /// <summary>A color picked in the designer: a color name or #hex value and its opacity.</summary>
    [Writable]
    public class DesignerColor
    {
        [WritableValue]
        public string ColorName { get; set; }

        [WritableValue]
        public double Opacity { get; set; } = 1.0d;

        [WritableValue]
        public TorveNor.ServiceLayer.Services.Theme.ThemeGradientType Type { get; set; }

        /// <summary>With a themed color: the theme brush, as "category.control.property".</summary>
        [WritableValue]
        public string ThemeBrushKey { get; set; }

        [WritableValue]
        public DesignerGradientDirection GradientDirection { get; set; }

        [WritableValue]
        public DesignerGradient[] GradientDefinition { get; set; }
    }
}
