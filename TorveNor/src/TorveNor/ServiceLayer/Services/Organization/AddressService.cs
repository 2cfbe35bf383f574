/*
 * Stores and lists an owner's postal addresses through the ORM, with referenceId as the owner's id
 * and owner_id as its column. The contact-editor methods and GetByID first pass the user context
 * to AccountService.Instance.CheckUserContext, then work on ORM<Address> directly, mapping between
 * the flat AddressForContactEditor and the Address entity. AddAddress, AddAddressFromEditorContext
 * and GetPermittedAddressesForOwner delegate to the shared OwnedContacts helper, each handing it a
 * lambda that writes an owner into the entity's OwnerId. WCF uses one instance for all calls, and
 * the class has no fields, so nothing carries over between calls.
 */
using System.Linq;
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Organization
{
    /// <summary>Keeps the addresss of an owner (an account's id as the contact editor passes it) through the ORM.</summary>
    [AutoRegisterService("AddressService", typeof(IAddressService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class AddressService : IAddressService
    {
        public void AddAddressFromContactEditor(AbstractUserContext userContext, AddressForContactEditor item, string referenceId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            Address entity = new Address();
            entity.AddressId = item.AddressId;
            // The owner comes from referenceId and never from the item, so the DTO cannot choose
            // it.
            entity.OwnerId = referenceId;
            // The editor's Address property becomes the entity's Street; the other fields keep
            // their names.
            entity.Street = item.Address;
            entity.City = item.City;
            entity.County = item.County;
            entity.State = item.State;
            entity.Zip = item.Zip;
            entity.Country = item.Country;
            new ORM<Address>().Store(entity);
        }

        public AddressForContactEditor[] GetAllAddressesForAccountForContactEditor(AbstractUserContext userContext, string referenceId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // Builds one DTO per row whose owner_id equals referenceId, mapping Street back to
            // Address.
            return new ORM<Address>().Fetch(new WhereCondition[] { new FieldWhereCondition("owner_id", QueryMatchType.Equals, referenceId) }, false, true)
                .Select(e => new AddressForContactEditor() { AddressId = e.AddressId, Address = e.Street, City = e.City, County = e.County, State = e.State, Zip = e.Zip, Country = e.Country }).ToArray();
        }

        public Address GetByID(AbstractUserContext userContext, string id)
        {
            AccountService.Instance.CheckUserContext(userContext);
            return new ORM<Address>().Fetch(id, false, true);
        }

        public void AddAddress(AbstractUserContext userContext, Address address, string referenceId)
        {
            OwnedContacts.Add(userContext, address, referenceId, (e, owner) => e.OwnerId = owner);
        }

        public Address AddAddressFromEditorContext(AbstractUserContext userContext, string editingContextId, string referenceId)
        {
            return OwnedContacts.AddFromEditor<Address>(userContext, editingContextId, referenceId, (e, owner) => e.OwnerId = owner);
        }

        /// <summary>The owner's entries; every one is shown to a logged-in user, read-only or not.</summary>
        public Address[] GetPermittedAddressesForOwner(AbstractUserContext userContext, string referenceId, bool isReadonlyMode)
        {
            return OwnedContacts.ForOwner<Address>(userContext, referenceId);
        }
    }
}
