using System.ServiceModel;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ClientEvent
{
	/// <summary>Server events queued per client session: a client registers, names the events it wants and polls them.</summary>
	[ServiceContract]
	public interface IClientEventsService
	{
		[OperationContract] void RegisterSession(AbstractUserContext userContext, string sessionId);
		[OperationContract] void UnRegisterSession(AbstractUserContext userContext, string sessionId);
		[OperationContract] void RegisterForEvent(AbstractUserContext userContext, string sessionId, string eventId);
		[OperationContract] void RegisterForEvents(AbstractUserContext userContext, string sessionId, string[] eventIds);
		[OperationContract] void UnRegisterForEvent(AbstractUserContext userContext, string sessionId, string eventId);
		[OperationContract] void Ping(AbstractUserContext userContext, string sessionId);
		[OperationContract] DataPair[] GetEventsForSession(AbstractUserContext userContext, string sessionId);
	}
}
