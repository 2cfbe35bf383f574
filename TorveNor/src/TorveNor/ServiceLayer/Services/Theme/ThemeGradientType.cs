namespace TorveNor.ServiceLayer.Services.Theme
{
    /// <summary>How a brush is painted; callers spell the kinds two ways, which share one value.</summary>
    public enum ThemeGradientType
    {
        SolidColor,
        Normal = SolidColor,
        LinearGradient,
        Linear = LinearGradient,
        RadialGradient,
        UseThemedColor,
        Theme = UseThemedColor,
        SOLID_COLOR = SolidColor,
        GRADIENT = LinearGradient,
        RADIAL = RadialGradient,
        THEME = UseThemedColor
    }
}
