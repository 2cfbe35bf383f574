/*
 * Holds the array of side bar items a designer shows, exactly as passed in.
 */
namespace ZalvoVia.Mvc.Host.Models.Home
{
    public class SideBarGroup
    {
        public SideBarGroup(SideBarItem[] sideBarItems)
        {
            this.SideBarItems = sideBarItems;
        }

        public SideBarItem[] SideBarItems { get; set; }

    }
}
