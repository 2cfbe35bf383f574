/*
 * Turns framework faults with error code 30000 or 30003 into an HTTP 401 result and sends all
 * other faults to the shared error page.
 */
using System.Web.Mvc;
using System.ServiceModel;
using System.Web.Routing;
using TorveNor.ServiceLayer.Utilities;

namespace ZalvoVia.Mvc.Host.Filters
{
    public class HandleInvalidUserSessionException : HandleDecisionsServiceFrameworkFault
    {
        public override void OnFrameworkFault(ExceptionContext filterContext, FaultException<FrameworkFault> frameworkFault)
        {
            switch (frameworkFault.Detail.ErrorCode)
            {
                case 30000: //UserNotFound
                case 30003: //NotLoggedIn 

                    filterContext.ExceptionHandled = true;
                    // Setting Result together with ExceptionHandled makes MVC return the 401
                    // instead of rethrowing.
                    filterContext.Result = new HttpUnauthorizedResult();
                    break;

                default:

                    HandleError(filterContext);
                    break;
            }
        }
    }
}
