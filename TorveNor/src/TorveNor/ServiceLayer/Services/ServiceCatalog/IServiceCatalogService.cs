/*
 * Contract for reading one service catalog item, saving one, and listing those of a folder; each
 * call takes the caller's user context.
 */
using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ServiceCatalog
{
    [ServiceContract]
    public interface IServiceCatalogService
    {
        [OperationContract] ServiceCatalogItem GetByID(AbstractUserContext userContext, string id);
        [OperationContract] void Save(AbstractUserContext userContext, ServiceCatalogItem item);
        [OperationContract] ServiceCatalogItem[] GetServiceCatalogItemsByFolderId(AbstractUserContext userContext, string folderId);
    }
}
