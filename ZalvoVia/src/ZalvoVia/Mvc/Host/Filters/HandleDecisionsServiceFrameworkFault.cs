/*
 * Base MVC exception filter that passes a FaultException carrying FrameworkFault to the subclass's
 * OnFrameworkFault and renders every other exception through the Page controller's error actions.
 * HandleError is protected so subclasses can send faults they don't handle to the same error page.
 */
using System.ServiceModel;
using System.Web.Mvc;
using System.Web.Routing;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers;
using TorveNor.ServiceLayer.Utilities;

namespace ZalvoVia.Mvc.Host.Filters
{
    /// This filter can be added to a controller and if an exception of type FaultException<FrameworkFault> occurs, it will call 
    /// the abstract method on derivations of this class to handle the fault. Other exceptions are routed to the error page.

    public abstract class HandleDecisionsServiceFrameworkFault : FilterAttribute, IExceptionFilter
    {
        public abstract void OnFrameworkFault(ExceptionContext filterContext, FaultException<FrameworkFault> frameworkFault);

        #region IExceptionFilter Members

        void IExceptionFilter.OnException(ExceptionContext filterContext)
        {
            if (filterContext.Exception != null && 
                filterContext.Exception is FaultException<FrameworkFault>)
            {
                OnFrameworkFault(filterContext, filterContext.Exception as FaultException<FrameworkFault>);
            }
            else
            {
                HandleError(filterContext);
            }
        }

        #endregion

        protected void HandleError(ExceptionContext filterContext)
        {
            // Marking the exception handled tells MVC not to run its own exception handling once
            // the error action has rendered.
            filterContext.ExceptionHandled = true;

            var routeData = new RouteData();
            routeData.Values.Add("exception", filterContext.Exception);

            // Ajax requests get the AjaxErrorHandling action and all others CommonErrorPage;
            // either way the exception travels in the route values under "exception".
            if (!filterContext.RequestContext.HttpContext.Request.IsAjaxRequest())
            {
                routeData.Values.Add("controller", "Page");
                routeData.Values.Add("action", "CommonErrorPage");
            }
            else if (filterContext.RequestContext.HttpContext.Request.IsAjaxRequest())
            {
                filterContext.ExceptionHandled = true;
                routeData.Values.Add("controller", "Page");
                routeData.Values.Add("action", "AjaxErrorHandling");
            }

            // PageController is created and executed directly with a new RequestContext, so the
            // error output is written into the current response without a redirect.
            var instance = new PageController();
            IController errorController = instance;
            errorController.Execute(new RequestContext(filterContext.HttpContext, routeData));
        }

    }
}
