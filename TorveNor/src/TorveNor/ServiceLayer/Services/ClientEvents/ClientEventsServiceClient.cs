using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ClientEvents
{
    public class ClientEventsServiceClient : ServiceClient<IClientEventsService>
    {
        public void RegisterSession(AbstractUserContext userContext, string clientSessionId) { Call(s => s.RegisterSession(userContext, clientSessionId)); }
        public void UnRegisterSession(AbstractUserContext userContext, string clientSessionId) { Call(s => s.UnRegisterSession(userContext, clientSessionId)); }
        public void RegisterForEvents(AbstractUserContext userContext, string clientSessionId, string[] eventNames) { Call(s => s.RegisterForEvents(userContext, clientSessionId, eventNames)); }
        public void UnRegisterForEvents(AbstractUserContext userContext, string clientSessionId, string[] eventNames) { Call(s => s.UnRegisterForEvents(userContext, clientSessionId, eventNames)); }
        public DataPair[] GetEventsForSession(AbstractUserContext userContext, string clientSessionId, string[] eventNames) { return Call(s => s.GetEventsForSession(userContext, clientSessionId, eventNames)); }
    }
}
