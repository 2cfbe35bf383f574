/*
 * Wraps IInstantMessengerService for callers. Each method passes its arguments unchanged to the
 * same-named operation through ServiceClient's Call and returns whatever comes back, while the
 * void adds use the form without a result. The class does no mapping, checking or owner handling
 * of its own; those happen in InstantMessengerService. isReadonlyMode is forwarded as given.
 */
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Organization
{
    public class InstantMessengerServiceClient : ServiceClient<IInstantMessengerService>
    {
        public void AddIMFromContactEditor(AbstractUserContext userContext, InstantMessengerForContactEditor item, string referenceId) { Call(s => s.AddIMFromContactEditor(userContext, item, referenceId)); }
        public InstantMessengerForContactEditor[] GetAllIMsForAccountForContactEditor(AbstractUserContext userContext, string referenceId) { return Call(s => s.GetAllIMsForAccountForContactEditor(userContext, referenceId)); }
        public InstantMessengerAddress GetByID(AbstractUserContext userContext, string id) { return Call(s => s.GetByID(userContext, id)); }
        public void AddInstantMessengerAddress(AbstractUserContext userContext, InstantMessengerAddress imAddress, string referenceId) { Call(s => s.AddInstantMessengerAddress(userContext, imAddress, referenceId)); }
        /// <summary>
        /// The caller sends only the two ids, and the returned entity is the one the service
        /// produced from that editing context.
        /// </summary>
        public InstantMessengerAddress AddInstantMessengerFromEditorContext(AbstractUserContext userContext, string editingContextId, string referenceId) { return Call(s => s.AddInstantMessengerFromEditorContext(userContext, editingContextId, referenceId)); }
        public InstantMessengerAddress[] GetPermittedInstantMessengerAddressesForOwner(AbstractUserContext userContext, string referenceId, bool isReadonlyMode) { return Call(s => s.GetPermittedInstantMessengerAddressesForOwner(userContext, referenceId, isReadonlyMode)); }
    }
}
