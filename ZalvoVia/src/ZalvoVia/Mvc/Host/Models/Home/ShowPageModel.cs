/*
 * Model for showing a page, built through the sized base constructor and carrying the page id and
 * its view model.
 */
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;

namespace ZalvoVia.MVC.Host.Models.Home
{
    public class ShowPageModel : OpenElementRegistrationModel
    {
        public ShowPageModel(string sizeX, string sizeY) : base(sizeX, sizeY)
        {
        }

        public string PageId { get; set; }
        public SilverlightPageViewModel PageViewModel { get; set; }
    }
}
