/*
 * Stores and lists an owner's e-mail addresses through the ORM, with referenceId as the owner's id
 * and owner_id as its column. The contact-editor calls and GetByID check the user context with
 * AccountService first, then build or read EmailAddress entities themselves. The editor's
 * EmailForContactEditor carries only an id and the address text. The remaining adds and the owner
 * listing go through OwnedContacts, passing a lambda that sets OwnerId. One WCF instance serves
 * all calls and keeps no state.
 */
using System.Linq;
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Organization
{
    /// <summary>Keeps the e-mail addresss of an owner (an account's id as the contact editor passes it) through the ORM.</summary>
    [AutoRegisterService("EmailAddressService", typeof(IEmailAddressService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class EmailAddressService : IEmailAddressService
    {
        public void AddEmailFromContactEditor(AbstractUserContext userContext, EmailForContactEditor item, string referenceId)
        {
            // The check comes before the entity is built, so it always runs ahead of the store.
            AccountService.Instance.CheckUserContext(userContext);
            EmailAddress entity = new EmailAddress();
            entity.EmailId = item.EmailId;
            entity.OwnerId = referenceId;
            // EmailAddress on the DTO is stored as Email on the entity, and listing maps it back
            // the other way.
            entity.Email = item.EmailAddress;
            new ORM<EmailAddress>().Store(entity);
        }

        public EmailForContactEditor[] GetAllEmailsForAccountForContactEditor(AbstractUserContext userContext, string referenceId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // Rows are matched only on owner_id equal to referenceId, and each matching row
            // becomes one DTO holding its id and address.
            return new ORM<EmailAddress>().Fetch(new WhereCondition[] { new FieldWhereCondition("owner_id", QueryMatchType.Equals, referenceId) }, false, true)
                .Select(e => new EmailForContactEditor() { EmailId = e.EmailId, EmailAddress = e.Email }).ToArray();
        }

        public EmailAddress GetByID(AbstractUserContext userContext, string id)
        {
            AccountService.Instance.CheckUserContext(userContext);
            return new ORM<EmailAddress>().Fetch(id, false, true);
        }

        public void AddEmailAddress(AbstractUserContext userContext, EmailAddress emailAddress, string referenceId)
        {
            OwnedContacts.Add(userContext, emailAddress, referenceId, (e, owner) => e.OwnerId = owner);
        }

        public EmailAddress AddEmailAddressFromEditorContext(AbstractUserContext userContext, string editingContextId, string referenceId)
        {
            return OwnedContacts.AddFromEditor<EmailAddress>(userContext, editingContextId, referenceId, (e, owner) => e.OwnerId = owner);
        }

        /// <summary>The owner's entries; every one is shown to a logged-in user, read-only or not.</summary>
        public EmailAddress[] GetPermittedEmailAddressesForOwner(AbstractUserContext userContext, string referenceId, bool isReadonlyMode)
        {
            return OwnedContacts.ForOwner<EmailAddress>(userContext, referenceId);
        }
    }
}
