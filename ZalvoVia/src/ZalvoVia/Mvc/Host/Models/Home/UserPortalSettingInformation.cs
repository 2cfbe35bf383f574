/*
 * Groups per-user portal information: display name, startup pop-up page, the MvcPortalSetting
 * values, folder ids for home, default and pinned folders, and time zone text.
 */
using TorveNor.ServiceLayer.Services.Portal;

namespace ZalvoVia.MVC.Host.Models.Home
{
    public class UserPortalSettingInformation
    {
        public string UserDisplayName { get; set; }
        public PopUpFolderPage StartupPopUpPage { get; set; }
        public MvcPortalSetting Settings { get; set; }
        public string HomeFolderId { get; set; }
        public string DefaultFodlerId { get; set; }
        public string PinnedFolderId { get; set; }
        public string TimeZoneInformation { get; set; }
    }
}
