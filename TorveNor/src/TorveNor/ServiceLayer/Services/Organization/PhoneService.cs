/*
 * Stores and lists an owner's phones, and every path either writes referenceId into OwnerId or
 * filters on the owner_id column with it. The contact-editor calls and GetByID check the user
 * context through AccountService and use ORM<Phone> directly. Because PhoneForContactEditor shares
 * Phone's field names, the mapping is one-to-one apart from OwnerId. The other adds and the owner
 * listing go through OwnedContacts. Unlike the sibling services, the add from an editing context
 * also takes a phone type and an isParsed flag, which the owner lambda applies along with the
 * owner.
 */
using System.Linq;
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Organization
{
    /// <summary>Keeps the phones of an owner (an account's id as the contact editor passes it) through the ORM.</summary>
    [AutoRegisterService("PhoneService", typeof(IPhoneService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class PhoneService : IPhoneService
    {
        public void AddPhoneFromContactEditor(AbstractUserContext userContext, PhoneForContactEditor item, string referenceId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            Phone entity = new Phone();
            entity.PhoneId = item.PhoneId;
            // OwnerId is the only field not taken from the item.
            entity.OwnerId = referenceId;
            entity.Number = item.Number;
            entity.IsSMSCapable = item.IsSMSCapable;
            entity.HasExtension = item.HasExtension;
            entity.Extension = item.Extension;
            entity.PhoneType = item.PhoneType;
            new ORM<Phone>().Store(entity);
        }

        public PhoneForContactEditor[] GetAllPhonesForAccountForContactEditor(AbstractUserContext userContext, string referenceId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // All six DTO fields are read back from each matching row, and OwnerId stays out of
            // the DTO.
            return new ORM<Phone>().Fetch(new WhereCondition[] { new FieldWhereCondition("owner_id", QueryMatchType.Equals, referenceId) }, false, true)
                .Select(e => new PhoneForContactEditor() { PhoneId = e.PhoneId, Number = e.Number, IsSMSCapable = e.IsSMSCapable, HasExtension = e.HasExtension, Extension = e.Extension, PhoneType = e.PhoneType }).ToArray();
        }

        public Phone GetByID(AbstractUserContext userContext, string id)
        {
            AccountService.Instance.CheckUserContext(userContext);
            return new ORM<Phone>().Fetch(id, false, true);
        }

        public void AddPhone(AbstractUserContext userContext, Phone phone, string referenceId)
        {
            OwnedContacts.Add(userContext, phone, referenceId, (e, owner) => e.OwnerId = owner);
        }

        /// <summary>
        /// With isParsed false, whatever value type holds has no effect, and the phone keeps the
        /// PhoneType that came from the editing context.
        /// </summary>
        public Phone AddPhoneFromEditorContext(AbstractUserContext userContext, string editingContextId, string referenceId, PhoneType type, bool isParsed)
        {
            // The type picked in the editor is kept only when it was parsed from the picker's value.
            return OwnedContacts.AddFromEditor<Phone>(userContext, editingContextId, referenceId, (e, owner) => { e.OwnerId = owner; if (isParsed) e.PhoneType = type; });
        }

        /// <summary>The owner's entries; every one is shown to a logged-in user, read-only or not.</summary>
        public Phone[] GetPermittedPhonesForOwner(AbstractUserContext userContext, string referenceId, bool isReadonlyMode)
        {
            return OwnedContacts.ForOwner<Phone>(userContext, referenceId);
        }
    }
}
