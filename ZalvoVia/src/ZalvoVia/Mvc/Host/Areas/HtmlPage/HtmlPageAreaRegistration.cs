/*
 * Registers the HtmlPage MVC area and two routes under the HtmlPage/ URL prefix.
 */
using System.Web.Mvc;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage
{
    public class HtmlPageAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "HtmlPage";
            }
        }

        /// <summary>
        /// MVC tries routes in the order they are mapped here.
        /// </summary>
        public override void RegisterArea(AreaRegistrationContext context) 
        {
            // Missing segments fall back to the defaults: HtmlPage/ goes to Page/Index, and
            // HtmlPage/Form to Form/Index; id may be omitted.
            context.MapRoute(
                "Page Controller Route",
                "HtmlPage/{controller}/{action}/{id}",
                new { controller = "Page", action = "Index", id = UrlParameter.Optional }
            );
            context.MapRoute(
                "Form Controller Route",
                "HtmlPage/{controller}/{action}/{id}",
                new { controller = "Form", action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
