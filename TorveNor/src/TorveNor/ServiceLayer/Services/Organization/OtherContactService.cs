using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Organization
{
    /// <summary>Keeps the other contact details of an owner through the ORM.</summary>
    [AutoRegisterService("OtherContactService", typeof(IOtherContactService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class OtherContactService : IOtherContactService
    {
        public void AddOtherContact(AbstractUserContext userContext, OtherContact otherContact, string referenceId)
        {
            OwnedContacts.Add(userContext, otherContact, referenceId, (e, owner) => e.OwnerId = owner);
        }

        public OtherContact AddOtherContactFromEditorContext(AbstractUserContext userContext, string editingContextId, string referenceId)
        {
            return OwnedContacts.AddFromEditor<OtherContact>(userContext, editingContextId, referenceId, (e, owner) => e.OwnerId = owner);
        }

        /// <summary>The owner's entries; every one is shown to a logged-in user, read-only or not.</summary>
        public OtherContact[] GetPermittedOtherContactsForOwner(AbstractUserContext userContext, string referenceId, bool isReadonlyMode)
        {
            return OwnedContacts.ForOwner<OtherContact>(userContext, referenceId);
        }
    }
}
