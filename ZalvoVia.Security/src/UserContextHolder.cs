/*
 * Returns the user context of the authenticated user on the current HTTP request, or null when
 * there is no request, user or authentication. Before returning, it copies a display type from a
 * cookie onto the context and attaches a client event ID kept in session state. Changes are made
 * on the object held by the identity, so they outlive this call.
 */
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;
using ZalvoVia.Security.Security;
using System;
using System.Web;

namespace ZalvoVia.Security
{
    public static class UserContextHolder
    {
        public const string CONTEXT_DISPLAY_TYPE = "ContextDisplayType";
        public const string CLIENT_EVENT_SESSION_ID = "ContextClientSessionID";

        public static AbstractUserContext GetCurrentUserContext()
        {
            if (HttpContext.Current != null && HttpContext.Current.User != null && HttpContext.Current.User.Identity.IsAuthenticated)
            {
                // Assumes the principal and identity are the Decisions types; any other principal
                // makes this cast throw InvalidCastException.
                DecisionsIdentity identity = (DecisionsIdentity)((DecisionsPrincipal) HttpContext.Current.User).Identity;

                HttpCookie currentDisplayTypeCookie = HttpContext.Current.Request.Cookies[CONTEXT_DISPLAY_TYPE];
                if (currentDisplayTypeCookie != null)
                {
                    string currentDisplayType = currentDisplayTypeCookie.Value;
                    DisplayType type;
                    // The parse result is ignored: an unparsable value such as "xyz" leaves type
                    // at the enum's zero value, which is still assigned, and a numeric string such
                    // as "7" parses even if undefined.
                    Enum.TryParse<DisplayType>(currentDisplayType, out type);
                    if (identity.UserContext != null)
                    {
                        identity.UserContext.DisplayType = type;
                    }
                }

                // Session is null for handlers without session state, in which case
                // ClientEventSessionId is left untouched.
                if (identity.UserContext != null && HttpContext.Current != null && HttpContext.Current.Session != null)
                {
                    // store (or grab) the session id that we use for client event search
                    string clientEventSessionId = HttpContext.Current.Session[CLIENT_EVENT_SESSION_ID] as string;
                    // The first request in a session creates a GUID and stores it, so later
                    // requests in that session reuse the same ID.
                    if (String.IsNullOrEmpty(clientEventSessionId))
                    {
                        clientEventSessionId = Guid.NewGuid().ToString();
                        HttpContext.Current.Session[CLIENT_EVENT_SESSION_ID] = clientEventSessionId;
                    }

                    identity.UserContext.ClientEventSessionId = clientEventSessionId;
                }

                // May be null even for an authenticated user when the identity carries no
                // UserContext.
                return identity.UserContext;
            }
            else
            {
                return null;
            }
        }
    }
}
