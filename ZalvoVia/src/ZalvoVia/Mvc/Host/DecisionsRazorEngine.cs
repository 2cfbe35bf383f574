/*
 * Razor view engine limited to .cshtml views, with its view-location cache wrapped in ViewsCache.
 */
using System.IO;
using System.Web.Mvc;
using ZalvoVia.Mvc.Host.Helpers;

namespace ZalvoVia.Mvc.Host
{
    public class DecisionsRazorEngine : RazorViewEngine
    {
        public DecisionsRazorEngine()
        {

            ViewLocationCache = new ZalvoVia.Mvc.Host.Helpers.ViewsCache(ViewLocationCache);

            FileExtensions = new string[]{"cshtml" };
        }

        protected override bool FileExists(ControllerContext controllerContext, string virtualPath)
        {
            // Existence is checked on the physical file at the mapped path, not through the
            // virtual path provider.
            string absolutePath = controllerContext.HttpContext.Server.MapPath(virtualPath);

            //Use File.Exists to be efficient.
            bool exists = File.Exists(absolutePath);
            return exists;
        }
    }
}
