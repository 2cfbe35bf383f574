/*
 * Client proxy for the relation service: each method forwards its arguments unchanged through the
 * inherited Call helper. Account and group relations arrive as base Relation objects, and searches
 * bring back only kind names.
 */
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Relations
{
    public class RelationServiceClient : ServiceClient<IRelationService>
    {
        /// <summary>
        /// includeRelationsToAccount is passed through as given; the service decides which tables
        /// it reads.
        /// </summary>
        public Relation[] GetRelationsForAccount(AbstractUserContext userContext, string accountId, bool includeRelationsToAccount) { return Call(s => s.GetRelationsForAccount(userContext, accountId, includeRelationsToAccount)); }
        public Relation[] GetRelationsForGroup(AbstractUserContext userContext, string groupId) { return Call(s => s.GetRelationsForGroup(userContext, groupId)); }
        public Relation[] GetRelationsByRelationInfoId(AbstractUserContext userContext, string relationInfoId) { return Call(s => s.GetRelationsByRelationInfoId(userContext, relationInfoId)); }
        public RelationSearchReturn SearchRelations(AbstractUserContext userContext, string criteria, int maxResults) { return Call(s => s.SearchRelations(userContext, criteria, maxResults)); }
        public RelationInfo GetByID(AbstractUserContext userContext, string relationInfoId) { return Call(s => s.GetByID(userContext, relationInfoId)); }
    }
}
