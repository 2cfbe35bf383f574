/*
 * Extends BaseIntegrationModel with a display page id, a heading and sidebar and top bar flags,
 * all plain stored values. GetFolderRelativeUrl takes this type but reads only inherited members
 * from it.
 */
using Welnotec.Core;
using System.Web;

namespace ZalvoVia.Mvc.Host.Models
{
    public class CopyUrlModel : BaseIntegrationModel
    {
        private string displayPageId;

        public string DisplayPageId
        {
            get { return displayPageId; }
            set { displayPageId = value; }
        }

        private string heading;

        public string Heading
        {
            get { return heading; }
            set { heading = value; }
        }

        private bool showSidebar;

        public bool ShowSideBar
        {
            get { return showSidebar; }
            set { showSidebar = value; }
        }

        private bool showTopBar;

        public bool ShowTopBar
        {
            get { return showTopBar; }
            set { showTopBar = value; }
        }
    }
}
