/*
 * A WCF service contract with two operations: one records an entity id for the caller named by the
 * user context, and the other returns entity headers narrowed by entity types and filter strings.
 */
using System.ServiceModel;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services
{
    /// <summary>The entities the user picked last in the portal's entity pickers.</summary>
    [ServiceContract]
    public interface IRecentPickedEntityService
    {
        [OperationContract] void AddMyRecentPickedEntity(AbstractUserContext userContext, string entityId);
        [OperationContract] EntityHeaderData[] GetMyRecentPickedEntities(AbstractUserContext userContext, EntityTypeInfo[] types, string[] filters);
    }
}
