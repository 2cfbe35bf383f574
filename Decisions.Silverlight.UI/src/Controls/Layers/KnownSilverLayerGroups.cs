/*
 * String names for layer groups, of the kind ISilverLayerManager.AddLayer takes as its group id.
 */
namespace Decisions.Silverlight.UI.Controls.Layers
{
    public static class KnownSilverLayerGroups
    {
        public const string WindowLayers = "Window";
        public const string NotificationLayers = "Notifications";
        public const string DialogLayers = "Dialog";
        public const string TopMostLayers = "TopMost";
    }
}
