/*
 * Wraps IAddressService for callers. Each method hands its arguments unchanged to the same-named
 * contract operation through the base ServiceClient's Call and returns whatever that gives back;
 * void operations use the form that returns nothing. No checks, mapping or defaults happen here,
 * because context checks and owner stamping are done behind the call.
 * GetPermittedAddressesForOwner forwards isReadonlyMode exactly as given.
 */
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Organization
{
    public class AddressServiceClient : ServiceClient<IAddressService>
    {
        public void AddAddressFromContactEditor(AbstractUserContext userContext, AddressForContactEditor item, string referenceId) { Call(s => s.AddAddressFromContactEditor(userContext, item, referenceId)); }
        public AddressForContactEditor[] GetAllAddressesForAccountForContactEditor(AbstractUserContext userContext, string referenceId) { return Call(s => s.GetAllAddressesForAccountForContactEditor(userContext, referenceId)); }
        public Address GetByID(AbstractUserContext userContext, string id) { return Call(s => s.GetByID(userContext, id)); }
        public void AddAddress(AbstractUserContext userContext, Address address, string referenceId) { Call(s => s.AddAddress(userContext, address, referenceId)); }
        public Address AddAddressFromEditorContext(AbstractUserContext userContext, string editingContextId, string referenceId) { return Call(s => s.AddAddressFromEditorContext(userContext, editingContextId, referenceId)); }
        public Address[] GetPermittedAddressesForOwner(AbstractUserContext userContext, string referenceId, bool isReadonlyMode) { return Call(s => s.GetPermittedAddressesForOwner(userContext, referenceId, isReadonlyMode)); }
    }
}
