using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ServiceCatalog
{
    /// <summary>The service catalogs' items: the operations the portal's reordering calls.</summary>
    [ServiceContract]
    public interface IServiceCatalogService
    {
        [OperationContract] ServiceCatalogItem GetByID(AbstractUserContext userContext, string id);
        [OperationContract] void Save(AbstractUserContext userContext, ServiceCatalogItem item);
    }
}
