/*
 * Choices for PortalSettings.AutoLockReloginAppearance, stored in column
 * auto_lock_relogin_appearance.
 */
namespace TorveNor.ServiceLayer.Services.Portal
{
    public enum AutoLockReloginAppearance
    {
        Dialog,
        Page
    }
}
