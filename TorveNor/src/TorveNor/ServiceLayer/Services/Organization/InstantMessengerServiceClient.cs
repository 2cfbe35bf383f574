using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Organization
{
    public class InstantMessengerServiceClient : ServiceClient<IInstantMessengerService>
    {
        public void AddIMFromContactEditor(AbstractUserContext userContext, InstantMessengerForContactEditor item, string referenceId) { Call(s => s.AddIMFromContactEditor(userContext, item, referenceId)); }
        public InstantMessengerForContactEditor[] GetAllIMsForAccountForContactEditor(AbstractUserContext userContext, string referenceId) { return Call(s => s.GetAllIMsForAccountForContactEditor(userContext, referenceId)); }
        public InstantMessengerAddress GetByID(AbstractUserContext userContext, string id) { return Call(s => s.GetByID(userContext, id)); }
    }
}
