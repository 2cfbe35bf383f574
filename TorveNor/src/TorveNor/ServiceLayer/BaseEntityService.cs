using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer
{
    /// <summary>A service over the entities of type T, stored by the ORM.</summary>
    public abstract class BaseEntityService<T> where T : class
    {
        protected ORM<T> orm = new ORM<T>();

        public T[] GetAll(AbstractUserContext userContext)
        {
            return orm.Fetch();
        }

        public virtual void Delete(AbstractUserContext userContext, string id)
        {
            orm.Delete(typeof(T), id);
        }

        /// <summary>The actions that create an entity of T in the folder.</summary>
        public abstract BaseActionType[] GetCreateMethods(Services.Folder.Folder folder, AbstractUserContext userContext);
    }
}
