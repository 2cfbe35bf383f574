/*
 * WCF contract for an owner's postal addresses, implemented by AddressService and wrapped by
 * AddressServiceClient. GetByID takes the address's own id, and every other operation takes the
 * owner as referenceId. Two operations use the flat AddressForContactEditor shape and the rest use
 * the Address entity. AddAddressFromEditorContext is given an editing context id instead of an
 * address object.
 */
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Organization
{
    /// <summary>The addresses of an owner, as the contact editor keeps them.</summary>
    [ServiceContract]
    public interface IAddressService
    {
        [OperationContract] void AddAddressFromContactEditor(AbstractUserContext userContext, AddressForContactEditor item, string referenceId);
        [OperationContract] AddressForContactEditor[] GetAllAddressesForAccountForContactEditor(AbstractUserContext userContext, string referenceId);
        [OperationContract] Address GetByID(AbstractUserContext userContext, string id);
        [OperationContract] void AddAddress(AbstractUserContext userContext, Address address, string referenceId);
        [OperationContract] Address AddAddressFromEditorContext(AbstractUserContext userContext, string editingContextId, string referenceId);
        [OperationContract] Address[] GetPermittedAddressesForOwner(AbstractUserContext userContext, string referenceId, bool isReadonlyMode);
    }
}
