using System;
using TorveNor.Data.ORMapper;
using TorveNor.Design.Form;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Organization
{
    /// <summary>The contact details of an owner (column owner_id) kept through the ORM; the contact services share it.</summary>
    internal static class OwnedContacts
    {
        /// <summary>Stores the detail as the owner's (a new one gets its id from the ORM) and returns it.</summary>
        public static T Add<T>(AbstractUserContext userContext, T entity, string ownerId, Action<T, string> setOwner) where T : class
        {
            AccountService.Instance.CheckUserContext(userContext);
            setOwner(entity, ownerId);
            new ORM<T>().Store(entity);
            return entity;
        }

        /// <summary>Stores the object opened for editing (FormEditService) under editingContextId as the owner's.</summary>
        public static T AddFromEditor<T>(AbstractUserContext userContext, string editingContextId, string ownerId, Action<T, string> setOwner) where T : class
        {
            return Add(userContext, (T)FormEditService.Instance.GetEditedObject(userContext, editingContextId).OutputValue, ownerId, setOwner);
        }

        public static T[] ForOwner<T>(AbstractUserContext userContext, string ownerId) where T : class
        {
            AccountService.Instance.CheckUserContext(userContext);
            return new ORM<T>().Fetch(new WhereCondition[] { new FieldWhereCondition("owner_id", QueryMatchType.Equals, ownerId) }, false, true);
        }
    }
}
