using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Organization
{
	/// <summary>Addresses of accounts: those of one account as the contact editor lists them, adding one, reading one by id.</summary>
	[ServiceContract]
	public interface IAddressService
	{
		[OperationContract] AddressForContactEditor[] GetAllAddressesForAccountForContactEditor(AbstractUserContext userContext, string accountId);
		[OperationContract] void AddAddressFromContactEditor(AbstractUserContext userContext, AddressForContactEditor item, string accountId);
		[OperationContract] Address GetByID(AbstractUserContext userContext, string id);
	}
}
