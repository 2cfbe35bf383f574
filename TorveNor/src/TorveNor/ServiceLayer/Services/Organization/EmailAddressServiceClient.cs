using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Organization
{
	/// <summary>Client of the EmailAddress service (its endpoint comes from the client's configuration).</summary>
	public class EmailAddressServiceClient : ClientBase<IEmailAddressService>, IEmailAddressService
	{
		public EmailForContactEditor[] GetAllEmailsForAccountForContactEditor(AbstractUserContext userContext, string accountId) => Channel.GetAllEmailsForAccountForContactEditor(userContext, accountId);
		public void AddEmailFromContactEditor(AbstractUserContext userContext, EmailForContactEditor item, string accountId) => Channel.AddEmailFromContactEditor(userContext, item, accountId);
		public EmailAddress GetByID(AbstractUserContext userContext, string id) => Channel.GetByID(userContext, id);
	}
}
