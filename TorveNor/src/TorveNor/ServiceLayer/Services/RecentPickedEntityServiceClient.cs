/*
 * Client proxy that forwards recording a picked entity, and the filtered recent-picks query, to
 * the remote service. It passes the user context, the entity type list and the filters through
 * unchanged.
 */
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services
{
    public class RecentPickedEntityServiceClient : ServiceClient<IRecentPickedEntityService>
    {
        public void AddMyRecentPickedEntity(AbstractUserContext userContext, string entityId) { Call(s => s.AddMyRecentPickedEntity(userContext, entityId)); }
        public EntityHeaderData[] GetMyRecentPickedEntities(AbstractUserContext userContext, EntityTypeInfo[] types, string[] filters) { return Call(s => s.GetMyRecentPickedEntities(userContext, types, filters)); }
    }
}
