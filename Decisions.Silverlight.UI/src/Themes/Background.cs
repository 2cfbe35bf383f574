/*
 * Theme background kinds, with Unset as the default zero value.
 */
namespace Decisions.Silverlight.UI.Themes
{
    public enum Background
    {
        Unset,
        Light,
        Dark,
        Alternate
    }
}
