/*
 * Client-side proxy that forwards alias lookups unchanged to IEntityAliasService through Call.
 */
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Aliases
{
    public class EntityAliasServiceClient : ServiceClient<IEntityAliasService>
    {
        public string[] GetEntityAliases(AbstractUserContext userContext, string entityId) { return Call(s => s.GetEntityAliases(userContext, entityId)); }
    }
}
