/*
 * Side bar item carrying only the base Id and Name.
 */
namespace ZalvoVia.Mvc.Host.Models.Home
{
    public class SidebarExplorer : SideBarItem
    {
        public SidebarExplorer(string name) : base(name) {}
    }
}
