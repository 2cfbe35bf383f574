/*
 * Wraps IEmailAddressService for callers. Every method passes its arguments unchanged to the
 * matching contract operation through ServiceClient's Call and hands back that operation's result,
 * using the no-result form for the two void adds. The class adds no logic of its own. The
 * user-context check and the setting of OwnerId from referenceId happen behind the call, and
 * isReadonlyMode is forwarded exactly as received.
 */
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Organization
{
    public class EmailAddressServiceClient : ServiceClient<IEmailAddressService>
    {
        public void AddEmailFromContactEditor(AbstractUserContext userContext, EmailForContactEditor item, string referenceId) { Call(s => s.AddEmailFromContactEditor(userContext, item, referenceId)); }
        public EmailForContactEditor[] GetAllEmailsForAccountForContactEditor(AbstractUserContext userContext, string referenceId) { return Call(s => s.GetAllEmailsForAccountForContactEditor(userContext, referenceId)); }
        public EmailAddress GetByID(AbstractUserContext userContext, string id) { return Call(s => s.GetByID(userContext, id)); }
        public void AddEmailAddress(AbstractUserContext userContext, EmailAddress emailAddress, string referenceId) { Call(s => s.AddEmailAddress(userContext, emailAddress, referenceId)); }
        public EmailAddress AddEmailAddressFromEditorContext(AbstractUserContext userContext, string editingContextId, string referenceId) { return Call(s => s.AddEmailAddressFromEditorContext(userContext, editingContextId, referenceId)); }
        public EmailAddress[] GetPermittedEmailAddressesForOwner(AbstractUserContext userContext, string referenceId, bool isReadonlyMode) { return Call(s => s.GetPermittedEmailAddressesForOwner(userContext, referenceId, isReadonlyMode)); }
    }
}
