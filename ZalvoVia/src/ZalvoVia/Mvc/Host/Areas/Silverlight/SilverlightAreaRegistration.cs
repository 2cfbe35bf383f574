/*
 * Registers the "Silverlight" MVC area with a single route,
 * Silverlight/{controller}/{action}/{id}, where controller, action and id each have a default.
 */
using System.Web.Mvc;

namespace ZalvoVia.MVC.Host.Areas.Silverlight
{
    public class SilverlightAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "Silverlight";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            // For example, "/Silverlight" resolves to the SilverlightArea controller's Initialize
            // action with no id, and a third path segment is passed as the optional id.
            context.MapRoute(
                "Silverlight_default",
                "Silverlight/{controller}/{action}/{id}",
                new { controller = "SilverlightArea", action = "Initialize", id = UrlParameter.Optional }
            );
        }
    }
}
