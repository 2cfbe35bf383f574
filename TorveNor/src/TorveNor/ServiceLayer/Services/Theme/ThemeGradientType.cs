namespace TorveNor.ServiceLayer.Services.Theme
{
	/// <summary>How a designer color is painted (callers spell the themed color both ways).</summary>
	public enum ThemeGradientType
	{
		SolidColor,
		LinearGradient,
		RadialGradient,
		UseThemedColor,
		Theme = UseThemedColor
	}
}
