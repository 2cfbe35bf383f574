/*
 * Callbacks carrying a default theme name or a loaded user theme name.
 */
namespace Decisions.Silverlight.UI.Themes
{
    internal delegate void ThemeDefinitionHandler(string defaultTheme);

    public delegate void UserThemeLoadCompleted(string themeName);
}
