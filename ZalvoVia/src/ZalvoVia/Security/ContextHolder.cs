/*
 * Gives the user context for the current request. An impersonation context stored in the web
 * session comes first, and the user context holder is the fallback. Before returning the context,
 * it sets the display type for mobile or tablet clients. SetImpersonationUserContext and
 * StopImpersonation write or clear that session entry, and both do nothing when there is no HTTP
 * context or session.
 */
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;
using System.Web;

namespace ZalvoVia.Security
{
    // Standard pattern for holding the user context for our threads.
    public static class ContextHolder
    {
        public const string IMPERSONATION_CONTEXT = "IMPERSONATION_CONTEXT";
        public static AbstractUserContext GetCurrentUserContext()
        {
            AbstractUserContext userContext;
            if (HttpContext.Current != null && HttpContext.Current.Session != null && HttpContext.Current.Session[IMPERSONATION_CONTEXT] != null)
            {
                // The session entry is cast with "as", so a value that is not an
                // AbstractUserContext gives null, and there is no fallback in that case.
                userContext = HttpContext.Current.Session[IMPERSONATION_CONTEXT] as AbstractUserContext;
            }
            else
            {
                userContext = UserContextHolder.GetCurrentUserContext();
            }

            if (userContext != null)
            {
                // The mobile check runs first, so it wins over the tablet check. If neither
                // matches, the context keeps its current DisplayType. The change is made on the
                // context object itself.
                if (ZalvoVia.Mvc.Host.Helpers.Helpers.IsMobileNotIpad(System.Web.HttpContext.Current))
                    userContext.DisplayType = DisplayType.Mobile;
                else if (ZalvoVia.Mvc.Host.Helpers.Helpers.IsTabletOrForceTablet())
                    userContext.DisplayType = DisplayType.Tablet;
            }
            return userContext;
        }
        public static void SetImpersonationUserContext(ImpersonateUserContext impersonateUserContext)
        {
            if (HttpContext.Current != null && HttpContext.Current.Session != null)
            {
                HttpContext.Current.Session[IMPERSONATION_CONTEXT] = impersonateUserContext;
            }
        }
        public static void StopImpersonation()
        {
            if (HttpContext.Current != null && HttpContext.Current.Session != null)
            {
                // Setting the entry to null makes GetCurrentUserContext fall back to the user
                // context holder.
                HttpContext.Current.Session[IMPERSONATION_CONTEXT] = null;
            }
        }
    }
}
