/*
 * Client proxy that forwards GetProfileSessionData to the remote IProfileSessionService through
 * the base class's Call.
 */
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Utilities.Profiler.Control
{
    public class ProfileSessionServiceClient : ServiceClient<IProfileSessionService>
    {
        public ProfileSession GetProfileSessionData(AbstractUserContext userContext, string profileSessionId) { return Call(s => s.GetProfileSessionData(userContext, profileSessionId)); }
    }
}
