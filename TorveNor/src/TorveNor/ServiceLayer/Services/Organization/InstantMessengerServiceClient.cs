using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Organization
{
	/// <summary>Client of the InstantMessenger service (its endpoint comes from the client's configuration).</summary>
	public class InstantMessengerServiceClient : ClientBase<IInstantMessengerService>, IInstantMessengerService
	{
		public InstantMessengerForContactEditor[] GetAllIMsForAccountForContactEditor(AbstractUserContext userContext, string accountId) => Channel.GetAllIMsForAccountForContactEditor(userContext, accountId);
		public void AddIMFromContactEditor(AbstractUserContext userContext, InstantMessengerForContactEditor item, string accountId) => Channel.AddIMFromContactEditor(userContext, item, accountId);
		public InstantMessengerAddress GetByID(AbstractUserContext userContext, string id) => Channel.GetByID(userContext, id);
	}
}
