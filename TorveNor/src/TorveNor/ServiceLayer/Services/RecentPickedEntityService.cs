/*
 * Records which entities each account picked and returns them newest first. Both calls go through
 * Mine, which fetches the account's rows through the shared ORM field and sorts them in memory by
 * PickedDate. Adding updates an existing row for the same entity instead of storing a second one.
 */
using System;
using System.Linq;
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services
{
    /// <summary>The entities each account picked last (<see cref="RecentPickedEntity"/>), through the ORM; newest first.</summary>
    [AutoRegisterService("RecentPickedEntityService", typeof(IRecentPickedEntityService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class RecentPickedEntityService : IRecentPickedEntityService
    {
        /// <summary>
        /// One ORM object shared by all calls, since the service runs as a single instance.
        /// </summary>
        private readonly ORM<RecentPickedEntity> recent = new ORM<RecentPickedEntity>();

        private RecentPickedEntity[] Mine(string accountId)
        {
            return recent.Fetch(new WhereCondition[] { new FieldWhereCondition("account_id", QueryMatchType.Equals, accountId) }, false, true).OrderByDescending(r => r.PickedDate).ToArray();
        }

        public void AddMyRecentPickedEntity(AbstractUserContext userContext, string entityId)
        {
            string accountId = AccountService.Instance.GetCurrentAccountID(userContext);
            // Reusing the matching row keeps one row per account and entity; picking X again only
            // moves X to the front.
            RecentPickedEntity picked = Mine(accountId).FirstOrDefault(r => r.EntityId == entityId) ?? new RecentPickedEntity { AccountId = accountId, EntityId = entityId };
            // Stamped in UTC; this stamp alone decides the order in which Mine returns rows.
            picked.PickedDate = DateTime.UtcNow;
            recent.Store(picked);
        }

        public EntityHeaderData[] GetMyRecentPickedEntities(AbstractUserContext userContext, EntityTypeInfo[] types, string[] filters)
        {
            ORM<EntityHeaderData> entities = new ORM<EntityHeaderData>();
            // Each row's entity is fetched one at a time, newest first. Entities that fetch as
            // null drop out. A null or empty types list keeps every kind; otherwise the full or
            // short type name must match. FolderService.FilterEntity has the last word.
            return Mine(AccountService.Instance.GetCurrentAccountID(userContext)).Select(r => entities.Fetch(r.EntityId))
                .Where(e => e != null && (types == null || types.Length == 0 || types.Any(t => t.EntityTypeName == e.TypeName || t.EntityTypeName == e.ShortTypeName))
                    && FolderService.Instance.FilterEntity(userContext, e.Id, filters)).ToArray();
        }
    }
}
