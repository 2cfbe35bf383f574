/*
 * Contract for reading relations and their kinds. Relations are found by source account
 * (optionally with those pointing at it), by source group or by kind id. A kind can be read by id,
 * and kinds can be searched by name with a cap on the number of results.
 */
using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Relations
{
    /// <summary>The relations' contract: the operations the portal's view-relations tree calls.</summary>
    [ServiceContract]
    public interface IRelationService
    {
        [OperationContract] Relation[] GetRelationsForAccount(AbstractUserContext userContext, string accountId, bool includeRelationsToAccount);
        [OperationContract] Relation[] GetRelationsForGroup(AbstractUserContext userContext, string groupId);
        [OperationContract] Relation[] GetRelationsByRelationInfoId(AbstractUserContext userContext, string relationInfoId);
        [OperationContract] RelationInfo GetByID(AbstractUserContext userContext, string relationInfoId);
        [OperationContract] RelationSearchReturn SearchRelations(AbstractUserContext userContext, string criteria, int maxResults);
    }
}
