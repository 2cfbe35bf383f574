/*
 * Exposes a PortalSettings object through a get-only property.
 */
using TorveNor.ServiceLayer.Services.Portal;

namespace Decisions.Silverlight.UI.LocalServices
{
    public interface IPortalSettingsService
    {
        PortalSettings PortalSettings { get; }
    }
}
