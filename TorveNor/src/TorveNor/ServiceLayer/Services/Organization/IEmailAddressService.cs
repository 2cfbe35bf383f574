using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Organization
{
	/// <summary>E-mail addresses of accounts: those of one account as the contact editor lists them, adding one, reading one by id.</summary>
	[ServiceContract]
	public interface IEmailAddressService
	{
		[OperationContract] EmailForContactEditor[] GetAllEmailsForAccountForContactEditor(AbstractUserContext userContext, string accountId);
		[OperationContract] void AddEmailFromContactEditor(AbstractUserContext userContext, EmailForContactEditor item, string accountId);
		[OperationContract] EmailAddress GetByID(AbstractUserContext userContext, string id);
	}
}
