/*
 * Wraps IOtherContactService for callers. Each of its three methods passes its arguments straight
 * to the same-named operation through ServiceClient's Call and returns the result, adding no logic
 * of its own.
 */
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Organization
{
    public class OtherContactServiceClient : ServiceClient<IOtherContactService>
    {
        public void AddOtherContact(AbstractUserContext userContext, OtherContact otherContact, string referenceId) { Call(s => s.AddOtherContact(userContext, otherContact, referenceId)); }
        public OtherContact AddOtherContactFromEditorContext(AbstractUserContext userContext, string editingContextId, string referenceId) { return Call(s => s.AddOtherContactFromEditorContext(userContext, editingContextId, referenceId)); }
        public OtherContact[] GetPermittedOtherContactsForOwner(AbstractUserContext userContext, string referenceId, bool isReadonlyMode) { return Call(s => s.GetPermittedOtherContactsForOwner(userContext, referenceId, isReadonlyMode)); }
    }
}
