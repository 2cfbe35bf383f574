/*
 * View model for the home index page. It carries portal setup, folder tree data, the current
 * folder and page, and the four chrome flags that the constructor derives from a ChromeSetting.
 */
using System.Collections.Generic;
using TorveNor.ServiceLayer.Services.Folder;
using Welnotec.Core;
using ZalvoVia.MVC.Host.Controllers;
using TorveNor.ServiceLayer.Services.Portal;
using ZalvoVia.Mvc.Host.Models;

namespace ZalvoVia.MVC.Host.Models.Home
{
    public class IndexViewModel
    {
        /// <summary>
        /// Leaves every chrome flag false.
        /// </summary>
        public IndexViewModel() {}

        /// <summary>
        /// A null setting shows the folder tree, the top bar and the user info bar. For example,
        /// TopBarOnly sets HideLeftBar, ShowTopBar and ShowUserInfoBar to true and leaves
        /// ShowFolderTree false. Off only sets HideLeftBar, since ShowUserInfoBar is already false.
        /// Small hides the left bar and shows the user info bar. TopBarFolderTreeCollapsed shows
        /// the top bar and user info bar without the folder tree. A value with no case here leaves
        /// all four flags false.
        /// </summary>
        public IndexViewModel(ChromeSetting? chromeSetting)
        {
            if (chromeSetting.HasValue)
            {
                switch (chromeSetting.Value)
                {
                    case ChromeSetting.TopBarOnly:
                        HideLeftBar = ShowTopBar = ShowUserInfoBar = true;
                        break;
                    case ChromeSetting.NoTopBarHasFolderTree:
                        ShowFolderTree = true;
                        break;
                    case ChromeSetting.TopBarFolderTreeCollapsed:
                        ShowTopBar = ShowUserInfoBar = true;
                        break;
                    case ChromeSetting.Off:
                        ShowUserInfoBar = false;
                        HideLeftBar = true;
                        break;
                    case ChromeSetting.Small:
                        HideLeftBar = ShowUserInfoBar = true;
                        break;
                }
            }
            else
            {
                ShowFolderTree = ShowTopBar = ShowUserInfoBar = true;
            }
        }

        /// <summary>
        /// A public field that defaults to true; the constructors never change it.
        /// </summary>
        public bool UpdateChromeBar = true;

        public UserPortalSetupInfo PortalSetupInfo = null;

        public UserPortalSettingInformation PortalSetup { get; set; }

        public IEnumerable<FolderForTreeViewModel> Folders { get; set; }

        public FolderForTree HomeFolder { get; set; }
        public FolderForTree CurrentFolder { get; set; }
        public FolderViewData CurrentFolderView { get; set; }
        public string CurrentPageName { get; set; }
        public string CurrentPageId { get; set; }
        public bool UseGPUAcceleration { get; set; }
        public string InitParams { get; set; }
        public string XAPSource { get; set; }

        public ActionsWrapper[] Actions { get; set; }

        public bool IsSLPage { get; set; }

        public string ThemeFilePath { get; set; }

        public ViewPageData[] FilteredPages { get; set; }

        public bool ShowTopBar { get; set; }
        public bool ShowFolderTree { get; set; }
        public bool HideLeftBar { get; set; }
        public bool ShowUserInfoBar { get; set; }

        public string MessageToShow { get; set; }

        public HomeIndexParameters UrlParameters { get; set; }
    }

}
