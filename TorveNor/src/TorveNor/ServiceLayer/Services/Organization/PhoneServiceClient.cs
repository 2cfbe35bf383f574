/*
 * Wraps IPhoneService for callers. Each method hands its arguments unchanged to the matching
 * operation through ServiceClient's Call and returns the result. AddPhoneFromEditorContext
 * forwards type and isParsed as received, so the rule on when the type is applied lives entirely
 * in PhoneService. isReadonlyMode is likewise passed through untouched.
 */
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Organization
{
    public class PhoneServiceClient : ServiceClient<IPhoneService>
    {
        public void AddPhoneFromContactEditor(AbstractUserContext userContext, PhoneForContactEditor item, string referenceId) { Call(s => s.AddPhoneFromContactEditor(userContext, item, referenceId)); }
        public PhoneForContactEditor[] GetAllPhonesForAccountForContactEditor(AbstractUserContext userContext, string referenceId) { return Call(s => s.GetAllPhonesForAccountForContactEditor(userContext, referenceId)); }
        public Phone GetByID(AbstractUserContext userContext, string id) { return Call(s => s.GetByID(userContext, id)); }
        public void AddPhone(AbstractUserContext userContext, Phone phone, string referenceId) { Call(s => s.AddPhone(userContext, phone, referenceId)); }
        public Phone AddPhoneFromEditorContext(AbstractUserContext userContext, string editingContextId, string referenceId, PhoneType type, bool isParsed) { return Call(s => s.AddPhoneFromEditorContext(userContext, editingContextId, referenceId, type, isParsed)); }
        public Phone[] GetPermittedPhonesForOwner(AbstractUserContext userContext, string referenceId, bool isReadonlyMode) { return Call(s => s.GetPermittedPhonesForOwner(userContext, referenceId, isReadonlyMode)); }
    }
}
