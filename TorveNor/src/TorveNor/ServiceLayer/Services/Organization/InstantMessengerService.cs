/*
 * Stores and lists an owner's instant-messenger addresses. In the ORM they are keyed by
 * instant_messenger_id and tied to the owner through owner_id, which always receives referenceId.
 * The contact-editor pair and GetByID check the user context through AccountService before
 * touching ORM<InstantMessengerAddress>, and the pair translates to and from
 * InstantMessengerForContactEditor. The generic add, the add from an editing context and the owner
 * listing are delegated to OwnedContacts with a lambda that sets OwnerId.
 * IncludeExceptionDetailInFaults sends server exception details back to callers in WCF faults, and
 * the single shared instance keeps no state.
 */
using System.Linq;
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Organization
{
    /// <summary>Keeps the messenger addresss of an owner (an account's id as the contact editor passes it) through the ORM.</summary>
    [AutoRegisterService("InstantMessengerService", typeof(IInstantMessengerService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class InstantMessengerService : IInstantMessengerService
    {
        public void AddIMFromContactEditor(AbstractUserContext userContext, InstantMessengerForContactEditor item, string referenceId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            InstantMessengerAddress entity = new InstantMessengerAddress();
            entity.InstantMessengerId = item.InstantMessengerId;
            entity.OwnerId = referenceId;
            // The DTO's user name and type become the entity's UserName and Network, with the type
            // assigned straight across and no lookup in between.
            entity.UserName = item.InstantMessengerUserName;
            entity.Network = item.InstantMessengerType;
            new ORM<InstantMessengerAddress>().Store(entity);
        }

        public InstantMessengerForContactEditor[] GetAllIMsForAccountForContactEditor(AbstractUserContext userContext, string referenceId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // Maps in the other direction: each row whose owner_id matches gives one DTO, with
            // UserName and Network copied back into InstantMessengerUserName and
            // InstantMessengerType.
            return new ORM<InstantMessengerAddress>().Fetch(new WhereCondition[] { new FieldWhereCondition("owner_id", QueryMatchType.Equals, referenceId) }, false, true)
                .Select(e => new InstantMessengerForContactEditor() { InstantMessengerId = e.InstantMessengerId, InstantMessengerUserName = e.UserName, InstantMessengerType = e.Network }).ToArray();
        }

        public InstantMessengerAddress GetByID(AbstractUserContext userContext, string id)
        {
            AccountService.Instance.CheckUserContext(userContext);
            return new ORM<InstantMessengerAddress>().Fetch(id, false, true);
        }

        public void AddInstantMessengerAddress(AbstractUserContext userContext, InstantMessengerAddress imAddress, string referenceId)
        {
            OwnedContacts.Add(userContext, imAddress, referenceId, (e, owner) => e.OwnerId = owner);
        }

        public InstantMessengerAddress AddInstantMessengerFromEditorContext(AbstractUserContext userContext, string editingContextId, string referenceId)
        {
            return OwnedContacts.AddFromEditor<InstantMessengerAddress>(userContext, editingContextId, referenceId, (e, owner) => e.OwnerId = owner);
        }

        /// <summary>The owner's entries; every one is shown to a logged-in user, read-only or not.</summary>
        public InstantMessengerAddress[] GetPermittedInstantMessengerAddressesForOwner(AbstractUserContext userContext, string referenceId, bool isReadonlyMode)
        {
            return OwnedContacts.ForOwner<InstantMessengerAddress>(userContext, referenceId);
        }
    }
}
