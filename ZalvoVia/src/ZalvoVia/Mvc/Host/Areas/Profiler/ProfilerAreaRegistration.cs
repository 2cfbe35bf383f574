/*
 * Registers the "Profiler" MVC area with a single route, Profiler/{controller}/{action}/{id},
 * where controller, action and id each have a default.
 */
using System.Web.Mvc;

namespace ZalvoVia.Mvc.Host.Areas.Profiler {
    public class ProfilerAreaRegistration : AreaRegistration {

        public override string AreaName 
        {
            get 
			{
                return "Profiler";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context)
        {
            // For example, "/Profiler" resolves to the Profile controller's Index action with no
            // id, and "/Profiler/Profile/Index/abc" passes id "abc".
            context.MapRoute(
                "Profiler_default",
                "Profiler/{controller}/{action}/{id}",
                new {controller="Profile", action="Index", id=UrlParameter.Optional }
            );
        }
    }
}
