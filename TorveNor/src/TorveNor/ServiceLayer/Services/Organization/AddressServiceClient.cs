using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Organization
{
	/// <summary>Client of the Address service (its endpoint comes from the client's configuration).</summary>
	public class AddressServiceClient : ClientBase<IAddressService>, IAddressService
	{
		public AddressForContactEditor[] GetAllAddressesForAccountForContactEditor(AbstractUserContext userContext, string accountId) => Channel.GetAllAddressesForAccountForContactEditor(userContext, accountId);
		public void AddAddressFromContactEditor(AbstractUserContext userContext, AddressForContactEditor item, string accountId) => Channel.AddAddressFromContactEditor(userContext, item, accountId);
		public Address GetByID(AbstractUserContext userContext, string id) => Channel.GetByID(userContext, id);
	}
}
