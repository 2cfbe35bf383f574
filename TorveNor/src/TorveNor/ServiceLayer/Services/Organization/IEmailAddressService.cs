/*
 * WCF contract for an owner's e-mail addresses, implemented by EmailAddressService and wrapped by
 * EmailAddressServiceClient. GetByID looks up one entry by its own id, and the other operations
 * name the owner through referenceId. The contact-editor pair exchanges EmailForContactEditor,
 * while the rest pass the EmailAddress entity itself or build one from an editing context id.
 */
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Organization
{
    /// <summary>The e-mail addresses of an owner, as the contact editor keeps them.</summary>
    [ServiceContract]
    public interface IEmailAddressService
    {
        [OperationContract] void AddEmailFromContactEditor(AbstractUserContext userContext, EmailForContactEditor item, string referenceId);
        [OperationContract] EmailForContactEditor[] GetAllEmailsForAccountForContactEditor(AbstractUserContext userContext, string referenceId);
        [OperationContract] EmailAddress GetByID(AbstractUserContext userContext, string id);
        [OperationContract] void AddEmailAddress(AbstractUserContext userContext, EmailAddress emailAddress, string referenceId);
        [OperationContract] EmailAddress AddEmailAddressFromEditorContext(AbstractUserContext userContext, string editingContextId, string referenceId);
        [OperationContract] EmailAddress[] GetPermittedEmailAddressesForOwner(AbstractUserContext userContext, string referenceId, bool isReadonlyMode);
    }
}
