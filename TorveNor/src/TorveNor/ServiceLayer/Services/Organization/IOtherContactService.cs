/*
 * WCF contract for an owner's other contact details, wrapped by OtherContactServiceClient. Unlike
 * the other contact kinds, it has no contact-editor DTO operations and no GetByID. It offers only
 * a plain add, an add from an editing context, and the owner listing.
 */
using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Organization
{
    /// <summary>The other contact details of an owner.</summary>
    [ServiceContract]
    public interface IOtherContactService
    {
        [OperationContract] void AddOtherContact(AbstractUserContext userContext, OtherContact otherContact, string referenceId);
        [OperationContract] OtherContact AddOtherContactFromEditorContext(AbstractUserContext userContext, string editingContextId, string referenceId);
        [OperationContract] OtherContact[] GetPermittedOtherContactsForOwner(AbstractUserContext userContext, string referenceId, bool isReadonlyMode);
    }
}
