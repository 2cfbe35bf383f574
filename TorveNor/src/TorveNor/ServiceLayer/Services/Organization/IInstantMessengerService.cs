/*
 * WCF contract for an owner's instant-messenger addresses, implemented by InstantMessengerService
 * and wrapped by InstantMessengerServiceClient. Every operation except GetByID takes the owner as
 * referenceId, and GetByID takes the entry's own id. The contact-editor operations work in
 * InstantMessengerForContactEditor, whose user name and type map onto the entity's UserName and
 * Network. The other operations pass InstantMessengerAddress entities.
 */
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Organization
{
    /// <summary>The messenger addresses of an owner, as the contact editor keeps them.</summary>
    [ServiceContract]
    public interface IInstantMessengerService
    {
        [OperationContract] void AddIMFromContactEditor(AbstractUserContext userContext, InstantMessengerForContactEditor item, string referenceId);
        [OperationContract] InstantMessengerForContactEditor[] GetAllIMsForAccountForContactEditor(AbstractUserContext userContext, string referenceId);
        [OperationContract] InstantMessengerAddress GetByID(AbstractUserContext userContext, string id);
        [OperationContract] void AddInstantMessengerAddress(AbstractUserContext userContext, InstantMessengerAddress imAddress, string referenceId);
        [OperationContract] InstantMessengerAddress AddInstantMessengerFromEditorContext(AbstractUserContext userContext, string editingContextId, string referenceId);
        [OperationContract] InstantMessengerAddress[] GetPermittedInstantMessengerAddressesForOwner(AbstractUserContext userContext, string referenceId, bool isReadonlyMode);
    }
}
