/*
 * Form visibility rule kinds, each with a Description attribute for display.
 */
using System.ComponentModel;

namespace Decisions.Silverlight.UI.Forms
{
    public enum FormVisibilityRuleType
    {
        [Description("Enable / Disable")]
        EnableDisable,
        [Description("Hide / Show")]
        HideShow
    }
}
