/*
 * WCF contract with one operation, which returns a stored profiling session by its id for a given
 * user context.
 */
using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.Utilities.Profiler.Control
{
    [ServiceContract]
    public interface IProfileSessionService
    {
        [OperationContract] ProfileSession GetProfileSessionData(AbstractUserContext userContext, string profileSessionId);
    }
}
