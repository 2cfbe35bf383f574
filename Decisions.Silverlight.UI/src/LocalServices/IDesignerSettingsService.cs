using TorveNor.Design;

namespace Decisions.Silverlight.UI.LocalServices
{
    /// <summary>
    /// Providing basic Read-only access to DesignerSettings
    /// </summary>
    public interface IDesignerSettingsService
    {
        /// <summary>
        /// Provides the DesignerSettings instance that was initialized on App.Init()
        /// </summary>
        DesignerSettings DesignerSettings { get; }
    }

}
