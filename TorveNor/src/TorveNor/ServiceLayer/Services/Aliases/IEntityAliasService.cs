/*
 * Declares the WCF contract for reading an entity's aliases by entity id.
 */
using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Aliases
{
    [ServiceContract]
    public interface IEntityAliasService
    {
        [OperationContract] string[] GetEntityAliases(AbstractUserContext userContext, string entityId);
    }
}
