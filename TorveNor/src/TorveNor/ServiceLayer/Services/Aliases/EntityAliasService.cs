/*
 * Returns the aliases stored for an entity, read through the ORM, after the caller's context has
 * been checked through the shared AccountService.
 */
using System.Linq;
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Aliases
{
    /// <summary>The aliases of entities, kept through the ORM.</summary>
    [AutoRegisterService("EntityAliasService", typeof(IEntityAliasService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class EntityAliasService : IEntityAliasService
    {
        /// <summary>
        /// The shared instance for in-process callers.
        /// </summary>
        public static readonly EntityAliasService Instance = new EntityAliasService();

        [RegisterUser]
        public string[] GetEntityAliases(AbstractUserContext userContext, string entityId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // Returns an empty array when the entity has no aliases. The aliases are sorted with
            // the default string comparer, so repeated calls return the same order.
            return new ORM<EntityAlias>().Fetch(new WhereCondition[] { new FieldWhereCondition("entity_id", QueryMatchType.Equals, entityId) }, false, true)
                .Select(a => a.Alias).OrderBy(a => a).ToArray();
        }
    }
}
