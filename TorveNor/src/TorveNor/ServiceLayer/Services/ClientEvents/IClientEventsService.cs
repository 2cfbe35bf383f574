using System.ServiceModel;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ClientEvents
{
    [ServiceContract]
    public interface IClientEventsService
    {
        [OperationContract] void RegisterSession(AbstractUserContext userContext, string clientSessionId);
        [OperationContract] void UnRegisterSession(AbstractUserContext userContext, string clientSessionId);
        [OperationContract] void RegisterForEvents(AbstractUserContext userContext, string clientSessionId, string[] eventNames);
        [OperationContract] void UnRegisterForEvents(AbstractUserContext userContext, string clientSessionId, string[] eventNames);
        [OperationContract] DataPair[] GetEventsForSession(AbstractUserContext userContext, string clientSessionId, string[] eventNames);
    }
}
