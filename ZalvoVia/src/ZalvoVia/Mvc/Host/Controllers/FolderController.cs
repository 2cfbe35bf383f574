/*
 * Renders the folder partial view for an authorized user, passing the folder id, decoded page name
 * and navigation behaviour through ViewBag.
 */
using System;
using System.Web;
using System.Web.Mvc;
using ZalvoVia.Mvc.Host.Helpers;

namespace ZalvoVia.Mvc.Host.Controllers
{
    [AuthorizeAttribute]
    public class FolderController : Controller
    {
        /// <summary>
        /// Output varies by every parameter and is kept for at most two seconds.
        /// </summary>
        [OutputCache(NoStore = true, Duration = 2, VaryByParam = "*")]
        public ActionResult Index(string id, string pageName, string navigationBehaviour = "Default")
        {
            pageName = ZalvoVia.MVC.Host.Controllers.HomeController.GetDecodedPageName(pageName);

            ViewBag.NavigationBehaviour = navigationBehaviour;
            ViewBag.CurrentFolderId = id;
            ViewBag.PageName = pageName;

            return PartialView(Helpers.Helpers.GetView("~/Views/Folder/Folder.cshtml"));
        }
    }
}
