/*
 * Extends MVC authorization so that an authenticated user is refused while the portal is locked
 * for their session. Requests without a session or with a handler that needs no session skip the
 * lock check.
 */
using System;
using System.Web;
using System.Web.Mvc;
using ZalvoVia.Security;
using TorveNor.ServiceLayer.Utilities;
using System.Web.SessionState;

namespace ZalvoVia.Mvc.Host.Helpers
{
    public class DecisionsAuthorizeAttribute : AuthorizeAttribute
    {
        protected override bool AuthorizeCore(HttpContextBase httpContext)
        {
            if (httpContext == null)
            {
                throw new ArgumentNullException("httpContext");
            }

            var user = httpContext.User;

            // An unauthenticated user is refused here, before the lock service is queried.
            if (!user.Identity.IsAuthenticated)
            {
                return false;
            }

            // The lock is checked by session id, so the check runs only when a session exists and
            // the handler requires session state.
            if (httpContext.Session != null && httpContext.Handler is IRequiresSessionState)
            {
                AbstractUserContext usercontext = ContextHolder.GetCurrentUserContext();
                bool isLocked = ServiceHolder.LockUtilsService.IsPortalLocked(usercontext, httpContext.Session.SessionID);
                if (isLocked)
                {
                    return false;
                }
            }

            // When the portal is not locked, the base class applies its own user and role checks.
            return base.AuthorizeCore(httpContext);
        }

    }
}
