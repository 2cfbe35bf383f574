using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.ServiceCatalog
{
    public class ServiceCatalogServiceClient : ServiceClient<IServiceCatalogService>
    {
        public ServiceCatalogItem GetByID(AbstractUserContext userContext, string id) { return Call(s => s.GetByID(userContext, id)); }
    }
}
