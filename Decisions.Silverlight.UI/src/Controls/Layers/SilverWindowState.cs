/*
 * Two window states: Normal, the default zero value, and Maximized.
 */
using Decisions.Silverlight.UI.Controls.Layers;

namespace Decisions.Silverlight.UI.Controls.Layers
{
    public enum SilverWindowState
    {
        Normal,
        Maximized
    }
}
