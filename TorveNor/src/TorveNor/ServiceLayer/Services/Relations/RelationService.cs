/*
 * Reads relations and relation kinds through the ORM for callers whose user context has been
 * checked. Every method calls CheckUserContext first and then queries. Where matches one column
 * against a value in either relation table and returns the rows as base Relation objects, so
 * account and group results can be joined into one array.
 */
using System.Linq;
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Accounts;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Relations
{
    /// <summary>The relations from accounts and groups (<see cref="AccountRelation"/>, <see cref="GroupRelation"/>) and their kinds, through the ORM.</summary>
    [AutoRegisterService("RelationService", typeof(IRelationService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class RelationService : IRelationService
    {
        /// <summary>
        /// ToArray&lt;Relation&gt; upcasts the rows, which lets callers Concat results from
        /// account_relation and group_relation.
        /// </summary>
        private static Relation[] Where<T>(string field, string value) where T : Relation, new()
        {
            return new ORM<T>().Fetch(new WhereCondition[] { new FieldWhereCondition(field, QueryMatchType.Equals, value) }, false, true).ToArray<Relation>();
        }

        /// <summary>The account's relations, and with <paramref name="includeRelationsToAccount"/> those of others that point to it.</summary>
        public Relation[] GetRelationsForAccount(AbstractUserContext userContext, string accountId, bool includeRelationsToAccount)
        {
            AccountService.Instance.CheckUserContext(userContext);
            Relation[] from = Where<AccountRelation>("from_account_id", accountId);
            // Without the flag only rows from the account come back. With it, account rows and
            // then group rows pointing to the account follow, so an account relation from the
            // account to itself appears twice.
            return !includeRelationsToAccount ? from
                : from.Concat(Where<AccountRelation>("to_account_id", accountId)).Concat(Where<GroupRelation>("to_account_id", accountId)).ToArray();
        }

        public Relation[] GetRelationsForGroup(AbstractUserContext userContext, string groupId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            return Where<GroupRelation>("from_group_id", groupId);
        }

        public Relation[] GetRelationsByRelationInfoId(AbstractUserContext userContext, string relationInfoId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // Account relations come first, then group relations of the same kind.
            return Where<AccountRelation>("relation_info_id", relationInfoId).Concat(Where<GroupRelation>("relation_info_id", relationInfoId)).ToArray();
        }

        public RelationInfo GetByID(AbstractUserContext userContext, string relationInfoId)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // Only the kind row is returned; the relations of that kind come from
            // GetRelationsByRelationInfoId.
            return new ORM<RelationInfo>().Fetch(relationInfoId);
        }

        /// <summary>The relation kinds whose name holds the criteria, at most maxResults by name.</summary>
        public RelationSearchReturn SearchRelations(AbstractUserContext userContext, string criteria, int maxResults)
        {
            AccountService.Instance.CheckUserContext(userContext);
            // Rows whose name contains the criteria are sorted by name and cut to maxResults (zero
            // or less gives none), and only the name is copied into each identifier. E.g. criteria
            // "man" with maxResults 1 over "manages" and "is managed by" gives "is managed by".
            return new RelationSearchReturn { RelationIdentifiers = new ORM<RelationInfo>().Fetch(new WhereCondition[] { new FieldWhereCondition("entity_name", QueryMatchType.Contains, criteria) }, false, true)
                .OrderBy(r => r.EntityName).Take(maxResults).Select(r => new RelationIdentifier { Name = r.EntityName }).ToArray() };
        }
    }
}
