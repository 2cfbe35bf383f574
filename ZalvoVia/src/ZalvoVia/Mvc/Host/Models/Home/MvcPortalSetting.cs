/*
 * Holds portal-wide display settings for the MVC host: logo bytes, slogan, where main actions
 * appear, browse page, lock shortcut and relogin look, inline search limit, minimum portal size,
 * development-action visibility and notification timeout.
 */
using TorveNor.Design;
using TorveNor.ServiceLayer.Services.Portal;

namespace ZalvoVia.MVC.Host.Models.Home
{
    public class MvcPortalSetting
    {
        public byte[] Logo { get; set; }

        public string SloganText { get; set; }

        public MainActionLocation ActionLocation { get; set; }

        public string BrowsePageName { get; set; }

        public ShortcutInfo LockPortalShortcut { get; set; }

        public AutoLockReloginAppearance AutoLockReloginAppearance { get; set; }

        public int InlineSearchResultLimit { get; set; }

        public double MinPortalHeight { get; set; }
        public double MinPortalWidth { get; set; }
        public bool IsShowDevelopmentAction { get; set; }

        public double NotificationTimeout { get; set; }
    }
}
