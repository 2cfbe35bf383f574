/*
 * Choices for PortalSettings.ActionLocation, stored in column action_location.
 */
namespace TorveNor.ServiceLayer.Services.Portal
{
    public enum MainActionLocation
    {
        Top,
        Left,
        Right
    }
}
