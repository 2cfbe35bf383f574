/*
 * Delegate types for layer events; the cancelable one carries SilverLayerCancelableEventArgs
 * instead of SilverLayerEventArgs.
 */
using Decisions.Silverlight.UI.Controls.Layers;

namespace Decisions.Silverlight.UI.Controls.Layers
{
    public delegate void SilverLayerEventHandler(object sender, SilverLayerEventArgs args);
    public delegate void SilverLayerCancelableEventHandler(object sender, SilverLayerCancelableEventArgs args);
}
