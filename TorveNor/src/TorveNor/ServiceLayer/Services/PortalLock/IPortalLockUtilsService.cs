/*
 * Contract for asking whether a given session of the calling user is locked.
 */
using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.PortalLock
{
    [ServiceContract]
    public interface IPortalLockUtilsService
    {
        [OperationContract] bool IsPortalLocked(AbstractUserContext userContext, string sessionId);
    }
}
