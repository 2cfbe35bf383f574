using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Organization
{
    public class PhoneServiceClient : ServiceClient<IPhoneService>
    {
        public void AddPhoneFromContactEditor(AbstractUserContext userContext, PhoneForContactEditor item, string referenceId) { Call(s => s.AddPhoneFromContactEditor(userContext, item, referenceId)); }
        public PhoneForContactEditor[] GetAllPhonesForAccountForContactEditor(AbstractUserContext userContext, string referenceId) { return Call(s => s.GetAllPhonesForAccountForContactEditor(userContext, referenceId)); }
        public Phone GetByID(AbstractUserContext userContext, string id) { return Call(s => s.GetByID(userContext, id)); }
    }
}
