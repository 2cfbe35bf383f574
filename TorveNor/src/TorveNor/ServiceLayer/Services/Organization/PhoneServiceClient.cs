using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Organization
{
	/// <summary>Client of the Phone service (its endpoint comes from the client's configuration).</summary>
	public class PhoneServiceClient : ClientBase<IPhoneService>, IPhoneService
	{
		public PhoneForContactEditor[] GetAllPhonesForAccountForContactEditor(AbstractUserContext userContext, string accountId) => Channel.GetAllPhonesForAccountForContactEditor(userContext, accountId);
		public void AddPhoneFromContactEditor(AbstractUserContext userContext, PhoneForContactEditor item, string accountId) => Channel.AddPhoneFromContactEditor(userContext, item, accountId);
		public Phone GetByID(AbstractUserContext userContext, string id) => Channel.GetByID(userContext, id);
	}
}
