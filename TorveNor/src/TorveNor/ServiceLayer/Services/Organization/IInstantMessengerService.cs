using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Organization
{
	/// <summary>Instant-messenger addresses of accounts: those of one account as the contact editor lists them, adding one, reading one by id.</summary>
	[ServiceContract]
	public interface IInstantMessengerService
	{
		[OperationContract] InstantMessengerForContactEditor[] GetAllIMsForAccountForContactEditor(AbstractUserContext userContext, string accountId);
		[OperationContract] void AddIMFromContactEditor(AbstractUserContext userContext, InstantMessengerForContactEditor item, string accountId);
		[OperationContract] InstantMessengerAddress GetByID(AbstractUserContext userContext, string id);
	}
}
