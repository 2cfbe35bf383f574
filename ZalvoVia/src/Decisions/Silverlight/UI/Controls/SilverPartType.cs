/*
 * Lists the part kinds a Silverlight UI control can take.
 */
namespace Decisions.Silverlight.UI.Controls
{
    public enum SilverPartType
    {
        BaseContent,
        Container,
        Child,
        Chromeless
    }
}
