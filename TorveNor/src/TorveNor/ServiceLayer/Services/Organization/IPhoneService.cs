/*
 * WCF contract for an owner's phones, implemented by PhoneService and wrapped by
 * PhoneServiceClient. GetByID takes a phone's own id, and the other operations take the owner as
 * referenceId. AddPhoneFromEditorContext alone carries extra inputs: a PhoneType, and an isParsed
 * flag that decides whether that type is applied to the new phone.
 */
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Organization
{
    /// <summary>The phonees of an owner, as the contact editor keeps them.</summary>
    [ServiceContract]
    public interface IPhoneService
    {
        [OperationContract] void AddPhoneFromContactEditor(AbstractUserContext userContext, PhoneForContactEditor item, string referenceId);
        [OperationContract] PhoneForContactEditor[] GetAllPhonesForAccountForContactEditor(AbstractUserContext userContext, string referenceId);
        [OperationContract] Phone GetByID(AbstractUserContext userContext, string id);
        [OperationContract] void AddPhone(AbstractUserContext userContext, Phone phone, string referenceId);
        [OperationContract] Phone AddPhoneFromEditorContext(AbstractUserContext userContext, string editingContextId, string referenceId, PhoneType type, bool isParsed);
        [OperationContract] Phone[] GetPermittedPhonesForOwner(AbstractUserContext userContext, string referenceId, bool isReadonlyMode);
    }
}
