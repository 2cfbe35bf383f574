using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Organization
{
	/// <summary>Phone numbers of accounts: those of one account as the contact editor lists them, adding one, reading one by id.</summary>
	[ServiceContract]
	public interface IPhoneService
	{
		[OperationContract] PhoneForContactEditor[] GetAllPhonesForAccountForContactEditor(AbstractUserContext userContext, string accountId);
		[OperationContract] void AddPhoneFromContactEditor(AbstractUserContext userContext, PhoneForContactEditor item, string accountId);
		[OperationContract] Phone GetByID(AbstractUserContext userContext, string id);
	}
}
