/*
 * Client proxy that forwards the session-lock query, with the user context and session id, to the
 * remote service.
 */
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.PortalLock
{
    public class PortalLockUtilsServiceClient : ServiceClient<IPortalLockUtilsService>
    {
        public bool IsPortalLocked(AbstractUserContext userContext, string sessionId) { return Call(s => s.IsPortalLocked(userContext, sessionId)); }
    }
}
