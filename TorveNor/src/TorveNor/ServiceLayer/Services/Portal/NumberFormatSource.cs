/*
 * Choices for PortalSettings.NumberFormatSource, stored in column number_format_source.
 */
namespace TorveNor.ServiceLayer.Services.Portal
{
    public enum NumberFormatSource
    {
        PortalSettings,
        Culture
    }
}
